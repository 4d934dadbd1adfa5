// Stand-in for I2 Localization's generated ScriptLocalization: one property per term the game reads;
// a property name with underscores stands for the term with spaces (Well_Done -> "Well Done").
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Ad_not_ready_yet
        {
            get { return LocalizationManager.GetTranslation("Ad not ready yet"); }
        }

        public static string Add_error
        {
            get { return LocalizationManager.GetTranslation("Add error"); }
        }

        public static string Are_you_sure_you_want_to_quit
        {
            get { return LocalizationManager.GetTranslation("Are you sure you want to quit"); }
        }

        public static string Area
        {
            get { return LocalizationManager.GetTranslation("Area"); }
        }

        public static string Attack2x
        {
            get { return LocalizationManager.GetTranslation("Attack2x"); }
        }

        public static string Attack_2x_popup_desc
        {
            get { return LocalizationManager.GetTranslation("Attack 2x popup desc"); }
        }

        public static string Attack_2x_popup_title
        {
            get { return LocalizationManager.GetTranslation("Attack 2x popup title"); }
        }

        public static string Auto_Merge
        {
            get { return LocalizationManager.GetTranslation("Auto Merge"); }
        }

        public static string Auto_Merge_popup_desc
        {
            get { return LocalizationManager.GetTranslation("Auto Merge popup desc"); }
        }

        public static string Awesome_Offer
        {
            get { return LocalizationManager.GetTranslation("Awesome Offer"); }
        }

        public static string Basic_Chest
        {
            get { return LocalizationManager.GetTranslation("Basic Chest"); }
        }

        public static string Boom
        {
            get { return LocalizationManager.GetTranslation("Boom"); }
        }

        public static string Buy_gem
        {
            get { return LocalizationManager.GetTranslation("Buy gem"); }
        }

        public static string Cancel
        {
            get { return LocalizationManager.GetTranslation("Cancel"); }
        }

        public static string Coin
        {
            get { return LocalizationManager.GetTranslation("Coin"); }
        }

        public static string Day
        {
            get { return LocalizationManager.GetTranslation("Day"); }
        }

        public static string Energy
        {
            get { return LocalizationManager.GetTranslation("Energy"); }
        }

        public static string Energy_2x
        {
            get { return LocalizationManager.GetTranslation("Energy 2x"); }
        }

        public static string Energy_2x_popup_desc
        {
            get { return LocalizationManager.GetTranslation("Energy 2x popup desc"); }
        }

        public static string Energy_2x_popup_title
        {
            get { return LocalizationManager.GetTranslation("Energy 2x popup title"); }
        }

        public static string Gem
        {
            get { return LocalizationManager.GetTranslation("Gem"); }
        }

        public static string Guest
        {
            get { return LocalizationManager.GetTranslation("Guest"); }
        }

        public static string Level_abb
        {
            get { return LocalizationManager.GetTranslation("Level abb"); }
        }

        public static string Max
        {
            get { return LocalizationManager.GetTranslation("Max"); }
        }

        public static string Minutes
        {
            get { return LocalizationManager.GetTranslation("Minutes"); }
        }

        public static string No
        {
            get { return LocalizationManager.GetTranslation("No"); }
        }

        public static string No_complete_view
        {
            get { return LocalizationManager.GetTranslation("No complete view"); }
        }

        public static string No_internet_access
        {
            get { return LocalizationManager.GetTranslation("No internet access"); }
        }

        public static string Not_enough_Gem
        {
            get { return LocalizationManager.GetTranslation("Not enough Gem"); }
        }

        public static string Power_Chest
        {
            get { return LocalizationManager.GetTranslation("Power Chest"); }
        }

        public static string Price_off
        {
            get { return LocalizationManager.GetTranslation("Price off"); }
        }

        public static string Quit
        {
            get { return LocalizationManager.GetTranslation("Quit"); }
        }

        public static string Reduce_Boss_Desc
        {
            get { return LocalizationManager.GetTranslation("Reduce Boss Desc"); }
        }

        public static string Reward
        {
            get { return LocalizationManager.GetTranslation("Reward"); }
        }

        public static string Reward_for_update
        {
            get { return LocalizationManager.GetTranslation("Reward for update"); }
        }

        public static string Ultra_Chest
        {
            get { return LocalizationManager.GetTranslation("Ultra Chest"); }
        }

        public static string Unlock_in_level
        {
            get { return LocalizationManager.GetTranslation("Unlock in level"); }
        }

        public static string Wave
        {
            get { return LocalizationManager.GetTranslation("Wave"); }
        }

        public static string Well_Done
        {
            get { return LocalizationManager.GetTranslation("Well Done"); }
        }

        public static string Yes
        {
            get { return LocalizationManager.GetTranslation("Yes"); }
        }

        public static string You_got_50_gems
        {
            get { return LocalizationManager.GetTranslation("You got 50 gems"); }
        }

        public static string Your_booster_is_full
        {
            get { return LocalizationManager.GetTranslation("Your booster is full"); }
        }
    }
}
