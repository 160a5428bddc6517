/*
 * Turns one CategoryDto into bindable display strings for a row in the category list. Prepare
 * stores the item and fills the name and the level, and each setter raises a change notification.
 */
using PrilaVik.Mobile.API.Models;
using MvvmCross.ViewModels;

namespace PrilaVik.Mobile.Core.ViewModels
{
    public class CategoryItemViewModel : MvxViewModel<CategoryDto>
    {
        #region Property models

        private CategoryDto category;
        public string nameDisplay;
        public string levelDisplay;

        #endregion

        #region Properties

        public CategoryDto Category
        {
            get => category;
            set
            {
                category = value;
                RaisePropertyChanged(() => Category);
            }
        }

        public string NameDisplay
        {
            get => nameDisplay;
            set
            {
                nameDisplay = value;
                RaisePropertyChanged(() => NameDisplay);
            }
        }

        public string LevelDisplay
        {
            get => levelDisplay;
            set
            {
                levelDisplay = value;
                RaisePropertyChanged(() => LevelDisplay);
            }
        }

        #endregion

        /// <summary>
        /// When the item is null, NameDisplay and LevelDisplay keep their earlier values. A null
        /// Level becomes an empty string, and Level 3 becomes "3".
        /// </summary>
        public override void Prepare(CategoryDto item)
        {
            Category = item;

            if (Category != null)
            {
                NameDisplay = Category.Name;
                LevelDisplay = Category.Level.HasValue ? $"{Category.Level}" : string.Empty;
            }
        }
    }
}
