// Namespaces that the app's files import although no type of theirs is used.
namespace PrilaVik.Mobile.API.Extensions { }
namespace PrilaVik.Mobile.API.Exceptions { }
namespace PrilaVik.Mobile.API.Services.Exceptions { }
namespace PrilaVik.Mobile.API.Services.Objects.Entities { }
namespace PrilaVik.Mobile.API.Models.Enumerations { }
namespace PrilaVik.Mobile.API.Delegate { }
