/*
 * Splits the values of a type's public static fields into comma-joined strings, each paired with
 * how many values it holds, and counts those fields. ToListQueryString reads each field through
 * reflection and appends its value and a comma to a builder. Whenever the next value would make
 * the joined text reach maxLength, it emits the builder as one chunk and starts a new one. Count
 * uses the same binding flags, so it counts the same fields that the chunks cover. Keyword is a
 * nested class made only of public static readonly strings, which is the shape both methods read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace PrilaVik.Mobile.Core.Services.Constants
{
	/// <summary>
	/// Has only static members; the two methods work on whatever type they are given, not on this
	/// class's own fields.
	/// </summary>
	public class LocalizationConstants
    {
        /// <summary>
        /// Returns one tuple per chunk: Item1 is the values joined by commas and Item2 is how many
        /// values were joined. The type needs a public parameterless constructor, because
        /// GetConstructor otherwise returns null and the Invoke call throws NullReferenceException.
        /// The instance is only handed to GetValue, which ignores it for static fields. Example
        /// with maxLength 20 and values Home, Menu, Report, Manager: the builder grows to
        /// "Home,Menu,Report," (17). 17 + 7 for Manager is 24, which is at least 20, so
        /// ("Home,Menu,Report", 3) is emitted. The end then emits ("Manager", 1).
        /// </summary>
        public static List<Tuple<string, int>> ToListQueryString(int maxLength, Type type)
        {
            // Public with Static returns const and static readonly fields alike, and
            // FlattenHierarchy adds public static fields from base classes; instance fields are
            // never read. Chunks follow the order GetFields returns, which reflection does not
            // promise to be declaration order.
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);

            // Create instant class
            var obj = type.GetConstructor(new Type[] { }).Invoke(new object[] { });

            // Get constant keys and values
            List<Tuple<string, int>> listOfWords = new List<Tuple<string, int>>();
            // Holds the current chunk; every appended value is followed by a comma, so the builder
            // always ends in one comma that is removed before a chunk is emitted.
            var keys = new StringBuilder();
            // Counts the values in the current chunk plus the one being read; after a flush it
            // restarts at 1 because the value that caused the flush opens the next chunk.
            int fieldIndex = 0;

            // With no fields the loop never runs, the builder stays empty, and an empty list is
            // returned.
            foreach (FieldInfo fi in fieldInfos)
            {
                // Incremented before the length check, so a flush leaves out the value being read.
                fieldIndex++;

                // GetValue yields null for a field that holds null, and ToString on that throws
                // NullReferenceException, so every field read must hold a value.
                var value = fi.GetValue(obj).ToString();
                // The comma already at the end of keys counts as the separator before value, so
                // this tests whether the joined chunk with value added would reach maxLength;
                // equality flushes too. keys is empty only for the first value, and a flush then
                // sets Length to -1, which throws ArgumentOutOfRangeException. So the first value
                // must be shorter than maxLength.
                if (keys.Length + value.Length >= maxLength)
                {
                    // Drops the trailing comma so the emitted chunk ends on a value.
                    keys.Length--;
                    // fieldIndex - 1 leaves out the value just read, because it has not been
                    // appended yet and goes into the next chunk.
                    var data = Tuple.Create(keys.ToString(), fieldIndex - 1);
                    listOfWords.Add(data);
                    keys.Clear();
                    fieldIndex = 1;
                }
                // Runs after any flush, so the value that caused the flush becomes the first of
                // the new chunk. A later value that alone reaches maxLength is flushed by itself
                // on the next iteration, giving a chunk at least maxLength long.
                keys.Append(value);
                keys.Append(",");
            }
            // Emits the last chunk. A builder of length 1 holds only the comma after one empty
            // value, so that value is not emitted and the Item2 counts then add up to one less
            // than Count.
            if (keys.Length > 1)
            {
                keys.Length--;
                // No subtraction here: the last value read was appended, so fieldIndex equals this
                // chunk's value count.
                var data = Tuple.Create(keys.ToString(), fieldIndex);
                listOfWords.Add(data);
            }
            return listOfWords;
        }
        /// <summary>
        /// Uses the same binding flags as ToListQueryString, so the Item2 counts from that method
        /// add up to this number unless the last value is empty.
        /// </summary>
        public static int Count(Type type)
        {
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return fieldInfos.Length;
        }
        /// <summary>
        /// All members are static readonly strings rather than const, so their values are set when
        /// the class initializes and are read through GetValue at run time. Values are not unique
        /// across fields, and ToListQueryString keeps every repeat in its chunks.
        /// </summary>
        public class Keyword
        {
            public static readonly string ServicePrice = "Service Price";
            /// <summary>
            /// Holds the same text as Voucher, so a chunk list built from this class contains
            /// "Voucher" twice, each time counted as a separate value.
            /// </summary>
            public static readonly string Card  = "Voucher";
            public static readonly string TransactionHistory  = "Transaction History";
            public static readonly string CardCode  = "Card Code";
            public static readonly string TakeIt  = "Take it";
            public static readonly string ProductRemaining  = "Product Remaining";
            public static readonly string ProductRemains = "Product Remains";
            public static readonly string Pending  = "Pending";
            public static readonly string RemainQty  = "Remain Qty";
            public static readonly string Service  = "Service";
            public static readonly string ServiceName  = "Service Name";
            public static readonly string Promotion  = "Promotion";
            public static readonly string Voucher  = "Voucher";
            public static readonly string SupportHistory  = "Support History";
            public static readonly string Info = "Info";
            public static readonly string SignUp = "Sign Up";
            public static readonly string Address = "Address";
            public static readonly string FullName = "FullName";
            public static readonly string Mobile = "Mobile";
            public static readonly string ChangePassword = "Change Password";
            public static readonly string ResetPassword = "Reset Password";
            public static readonly string CodeVerify = "Code Verify";
            public static readonly string ConfirmPassword = "Confirm Password";
            public static readonly string AuthenticationType = "Authentication Type";
            public static readonly string EmailRequiredMessage = "Email is required";
            public static readonly string EmailInvalidMessage = "Invalid email";
            public static readonly string MobileRequiredMessage = "Mobile is required";
            public static readonly string PasswordRequiredMessage = "Password is required";
            public static readonly string PasswordNotMatchMessage = "Password is not match";
            public static readonly string OriginalPassword = "Original Password";
            public static readonly string NewPassword = "New Password";
            public static readonly string CodeRequiredMessage = "Code is required";
            public static readonly string CodeVerifyMessage = "Code verify no longer exists after 3 minutes";
            public static readonly string CardDetails = "Card Details";
            public static readonly string ChangesWillBeLost = "Changes will be lost. Are you sure?";
            public static readonly string Points = "Points";
            public static readonly string Product = "Product";
            public static readonly string CardDetailsMessage = "You can use this voucher code to paid.";
            public static readonly string NewMessages = "New Messages";
            public static readonly string Gender = "Gender";
            public static readonly string Coins = "Coins";
            public static readonly string NewMember = "New member";
            public static readonly string UserNotFound = "The user not found";
            public static readonly string ServiceDetails = "Service Details";
            public static readonly string CodeVerifyHasSent = "Code has been sent";
            /// <summary>
            /// Contains a comma, so inside a ToListQueryString chunk this one value reads as two
            /// comma-separated pieces while Item2 still counts it once.
            /// </summary>
            public static readonly string CodeVerifySentFailed = "Code cannot sent, please try it again";
            public static readonly string CodeVerifyInvalid = "Code is not valid";
            public static readonly string ResendCode = "Resend Code";
            public static readonly string Verify = "Verify";
            public static readonly string PasswordLengthNotMatchMessage = "Password atleat 6 characters";
            public static readonly string Showroom = "Showroom";
            public static readonly string Name = "Name";
            public static readonly string Tel = "Tel";
            public static readonly string Customer = "Customer";
            public static readonly string CustomerInformation = "Customer Information";
            public static readonly string MobileExisted = "Mobile was existed";
            public static readonly string EmailExisted = "Email was existed";

            public static readonly string Code = "Code";
            public static readonly string Price = "Price";
            public static readonly string Content = "Content";
            public static readonly string Summary = "Summary";
            public static readonly string Title = "Title";
            public static readonly string CreatedDate = "Created Date";

            public static readonly string Category = "Category Service";
            public static readonly string CategoryName = "Category Name";
            public static readonly string CategoryLevel = "Category Level";
            public static readonly string TimeStart = "Time Start WO";
            public static readonly string TimeStop = "Time Stop WO";
            public static readonly string DeployAccount = "Deploy account";
            public static readonly string InstallationAddress = "Installation address";
            public static readonly string CustomerName = "Customer name";
            public static readonly string CustomerPhone = "Customer phone";
            public static readonly string NodeCode = "Node code";
            public static readonly string Notes = "Notes";
            public static readonly string Priority = "Priority";
            public static readonly string Remain = "Remain";
            public static readonly string Finished = "Finished";
            public static readonly string Finish = "Finish";
            public static readonly string Overdue = "Overdue";
            public static readonly string StockOut = "Stock Out";
            public static readonly string TaskInfo = "Task Info";
            public static readonly string ErrorCode = "Error Code";
            public static readonly string FoCable = "1FO Cable";
            public static readonly string FastConnector = "FastConnector";
            public static readonly string Closure = "Closure";
            public static readonly string OnuImei = "ONU Imei";

            public static readonly string Warehouse = "Warehouse";
            public static readonly string SelectErrorCode = "Select Code";
            public static readonly string SelectWarehouse = "Select Warehouse";

            public static readonly string Non = "Non";
            public static readonly string AutoRecover = "Auto recover";
            public static readonly string CableDamage = "Cable damage";
            public static readonly string CableClosure = "Cable closure";
            public static readonly string No = "No";
            public static readonly string CusID = "Cus ID";
            public static readonly string ServiceDuty = "ServiceDuty";

            public static readonly string Today = "Today";
            public static readonly string ThisWeek = "This week";
            public static readonly string LastWeek = "Last week";
            public static readonly string ThisMonth = "This month";
            public static readonly string LastMonth = "Last month";
            public static readonly string NewInstallation = "New Installation";
            public static readonly string NormalCustomerClaim = "Normal Customer Claim";
            public static readonly string VipCustomerClaim = "VIP Customer Claim";
            public static readonly string RevokeCustomer = "Revoke Customer";
            public static readonly string ReLocation = "Re-Location";
            public static readonly string Others = "Others";
            public static readonly string Indue = "Indue";
            public static readonly string PercentSign = "%";
            public static readonly string All = "All";
            public static readonly string OneDayHrs = "24 hrs";
            public static readonly string TwoDayHrs = "48 hrs";
            public static readonly string OverTwoDayHrs = "> 48 hrs";

            public static readonly string Yesterday = "Yesterday";
            public static readonly string SevenDays = "7 days";
            public static readonly string ThirtyDays = "30 days";
            public static readonly string ThisYear = "This Year";
            public static readonly string LastYear = "Last Year";
            public static readonly string Optional = "Optional ...";
            public static readonly string New = "New";

            /// <summary>
            /// These relative-time phrases carry no placeholder, unlike MaxCharacters, so any count
            /// shown with the plural forms is not part of the stored text.
            /// </summary>
            public static readonly string AMinuteAgo = "a minute ago";
            public static readonly string MinutesAgo = "minutes ago";
            public static readonly string AHourAgo = "a hour ago";
            public static readonly string HoursAgo = "hours ago";
            public static readonly string DaysAgo = "days ago";
            public static readonly string WeeksAgo = "weeks ago";

            public static readonly string SelectStatus = "Select Status";
            public static readonly string SelectBranch = "Select Branch";
            public static readonly string MaterialStockImei = "Imei";


            public static readonly string Notification = "Notification";
            public static readonly string Branch = "Branch";


            public static readonly string Home  = "Home";
            public static readonly string Menu  = "Menu";
            public static readonly string ErrorLoadingHome  = "Error Loading Home";
            public static readonly string Report  = "Report";
            public static readonly string ErrorLoadingReport  = "Error Loading Report";
            public static readonly string WorkingStatus  = "Working Status";
            public static readonly string CustomerList  = "Customer List";
            public static readonly string MaterialStock  = "Material Stock";
            public static readonly string Reports  = "Reports";



            public static readonly string Manager  = "Manager";
            public static readonly string ManagerTeam  = "Manager by Team";
            public static readonly string CategoryRevenueReport  = "Category Revenue Report";
            public static readonly string FailureReport  = "Failure Report";
            public static readonly string DebtReport  = "Debt Report";
            public static readonly string GeneralRevenueReport  = "General Revenue Report";
            public static readonly string GeneralFailureReport  = "General Failure Report";
            public static readonly string KFRevenueReport  = "KF Revenue Report";
            public static readonly string ChannelRevenueReport  = "Channel Revenue Report";
            public static readonly string CustomerRevenueReport  = "Customer Revenue Report";

            public static readonly string Transport  = "Transport";
            public static readonly string PurchaseOrder  = "Purchase Order";
            public static readonly string SaleOrder  = "Sale Order";
            public static readonly string TotalQuantity  = "Total quantity";
            public static readonly string TotalAmount  = "Total amount";
            public static readonly string Manage  = "Manage";
            public static readonly string ErrorLoadingManage  = "Error Loading Manage";
            public static readonly string Refresh  = "Refresh";
            public static readonly string ShowroomNotFound  = "There are not any showroom.";
            public static readonly string Opening  = "Opening";
            public static readonly string Closing  = "Closing";
            public static readonly string InPeriod  = "In period";

            public static readonly string FirstTimeWelcome = "Welcome to Mobile";
            public static readonly string ContactUs = "Contact Us";
            public static readonly string VisitWebsite = "Visit Website";
            public static readonly string HaveDomainAlready = "Have an Sandbox ready?";
            public static readonly string SignInPrompt = "Sign In Here";
            public static readonly string InvalidDomain = "Invalid Domain";
            public static readonly string DomainWebsiteNotResponding = "The website at the domain you entered is not responding.";


            public static readonly string Account = "Account";
            public static readonly string Welcome = "Welcome";
            public static readonly string SignIn = "Sign In";
            public static readonly string SignOut = "Sign Out";
            public static readonly string TermsOfUse = "Terms of Use";
            public static readonly string PrivacyPolicy = "Privacy Policy";
            public static readonly string Settings = "Settings";
            public static readonly string Version = "Version";
            public static readonly string ErrorLoadingAccount = "Error Loading Account";
            public static readonly string Edit = "Edit";
            public static readonly string Username = "Username";
            public static readonly string Email = "Email";
            public static readonly string Password = "Password";
            public static readonly string ForgotPassword = "Forgot Password";
            public static readonly string TouchID = "Touch ID";
            public static readonly string FaceID = "Face ID";
            public static readonly string Fingerprint = "Fingerprint";
            public static readonly string Dismiss = "Dismiss";
            public static readonly string IncorrectUsernameOrPassword = "Incorrect username or password.";
            /// <summary>
            /// Same text as SiteMessageConstants.DefaultMobileAppAlertCommunicationError, though
            /// that one is passed through Localized and this one is stored as is.
            /// </summary>
            public static readonly string ErrorCommunicatingWithTheServer = "There was an error communicating with the server.";
            public static readonly string IncorrectLoginOrPassword = "Incorrect Login or Password.";
            public static readonly string UnableToGetCurrentSession = "Unable to get current session.";
            public static readonly string AuthenticationFailed = "Authentication failed.";
            public static readonly string InvalidUsernameAndPasswordCombination = "Invalid Username/Password combination";
            public static readonly string YourChangesWillBeLost = "Your changes will be lost.";
            public static readonly string ClearCache = "Clear Cache";
            public static readonly string ChangeDomain = "Change Domain";
            public static readonly string ChangeEnvironment = "Change Environment";
            public static readonly string Languages = "Languages";
            public static readonly string CacheCleared = "The cache has been cleared.";
            public static readonly string CacheNotCleared = "The cache has not been cleared.";
            public static readonly string EnterPassword  = "Enter Password";
            public static readonly string ChangingDomainInfo = "Changing domains will log you out of your current session. Are you sure?";
            public static readonly string ChangingEnvironmentInfo = "Changing environment will log you out of your current session. Are you sure?";
            public static readonly string CurrentDomain = "Current Domain";
            /// <summary>
            /// {0} is a composite format placeholder to be filled by string.Format;
            /// ToListQueryString reads the literal text, braces included.
            /// </summary>
            public static readonly string MaxCharacters =  "{0} Characters Max";
            public static readonly string Filter = "Filter";
            public static readonly string Status = "Status";
            public static readonly string Total = "Total";
            public static readonly string ErrorLoadingShop = "Error Loading Shop";
            public static readonly string NotSignedIn = "Not Signed In";
            public static readonly string Date = "Date";
            public static readonly string Save = "Save";
            public static readonly string OK = "OK";
            public static readonly string Cancel = "Cancel";
            public static readonly string Error  = "Error";
            public static readonly string Retry = "Retry";
            public static readonly string Search = "Search";
            public static readonly string Success = "Success";
            public static readonly string Failed = "Failed";
            public static readonly string Enable = "Enable";
            public static readonly string SortBy = "Sort By...";
            public static readonly string Rename = "Rename";
            public static readonly string Leave = "Leave";
            public static readonly string Delete = "Delete";
            public static readonly string Copy = "Copy";
            public static readonly string Create = "Create";
            public static readonly string Discard = "Discard";
            public static readonly string Reset = "Reset";
            public static readonly string Done = "Done";
            public static readonly string Remove = "Remove";
            public static readonly string Continue = "Continue";
            public static readonly string Allow = "ALLOW";
            public static readonly string Clear = "Clear";
            public static readonly string Apply = "Apply";
            public static readonly string From = "From";
            public static readonly string To = "To";
            public static readonly string ListView = "List View";
            public static readonly string GridView = "Grid View";
            public static readonly string ViewOnWebsite = "View on Website";
        }
    }
}
