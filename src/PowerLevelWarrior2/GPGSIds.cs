/*
 * Declares 29 compile-time string constants, 28 for achievements and one for a leaderboard, so
 * other code can name each id by field instead of repeating the literal.
 */
namespace PowerLevelWarrior2
{
    /// <summary>
    /// Being static and holding only const fields, the class is never instantiated, and its values
    /// are copied into any calling assembly at compile time, so changing a value needs those
    /// callers rebuilt.
    /// </summary>
    public static class GPGSIds // ids of all the achievements and leaderboards
    {
        /// <summary>
        /// Each achievement value is its field name in upper case behind the prefix
        /// ACHIEVEMENT_ID_. The fields follow no alphabetical or thematic order, so look up an
        /// entry by name.
        /// </summary>
        public const string achievement_the_power_unleashed = "ACHIEVEMENT_ID_THE_POWER_UNLEASHED";
        public const string achievement_what_are_these_clay_clones = "ACHIEVEMENT_ID_WHAT_ARE_THESE_CLAY_CLONES";
        public const string achievement_beware_of_the_beast = "ACHIEVEMENT_ID_BEWARE_OF_THE_BEAST";
        public const string achievement_total_buff_up = "ACHIEVEMENT_ID_TOTAL_BUFF_UP";
        public const string achievement_meet_the_clay_boss = "ACHIEVEMENT_ID_MEET_THE_CLAY_BOSS";
        public const string achievement_its_over_9000 = "ACHIEVEMENT_ID_ITS_OVER_9000";
        public const string achievement_meet_the_prince = "ACHIEVEMENT_ID_MEET_THE_PRINCE";
        /// <summary>
        /// The one leaderboard entry sits among the achievements, and its value takes the prefix
        /// LEADERBOARD_ID_ instead.
        /// </summary>
        public const string leaderboard_highest_power_level = "LEADERBOARD_ID_HIGHEST_POWER_LEVEL";
        public const string achievement_easy_peasy = "ACHIEVEMENT_ID_EASY_PEASY";
        public const string achievement_you_are_over_your_limits = "ACHIEVEMENT_ID_YOU_ARE_OVER_YOUR_LIMITS";
        public const string achievement_meet_the_royal_army = "ACHIEVEMENT_ID_MEET_THE_ROYAL_ARMY";
        public const string achievement_there_are_no_limits_to_your_power = "ACHIEVEMENT_ID_THERE_ARE_NO_LIMITS_TO_YOUR_POWER";
        public const string achievement_more_clay_clones = "ACHIEVEMENT_ID_MORE_CLAY_CLONES";
        public const string achievement_burst_of_power = "ACHIEVEMENT_ID_BURST_OF_POWER";
        public const string achievement_awakened = "ACHIEVEMENT_ID_AWAKENED";
        public const string achievement_breaking_your_limits = "ACHIEVEMENT_ID_BREAKING_YOUR_LIMITS";
        public const string achievement_the_return_of_the_prince = "ACHIEVEMENT_ID_THE_RETURN_OF_THE_PRINCE";
        public const string achievement_mastering_your_limits = "ACHIEVEMENT_ID_MASTERING_YOUR_LIMITS";
        public const string achievement_buffed_up = "ACHIEVEMENT_ID_BUFFED_UP";
        public const string achievement_royalty = "ACHIEVEMENT_ID_ROYALTY";
        public const string achievement_first_male_henchman_encounter = "ACHIEVEMENT_ID_FIRST_MALE_HENCHMAN_ENCOUNTER";
        public const string achievement_the_legend_revealed = "ACHIEVEMENT_ID_THE_LEGEND_REVEALED";
        public const string achievement_first_android_encounter = "ACHIEVEMENT_ID_FIRST_ANDROID_ENCOUNTER";
        public const string achievement_the_power_within = "ACHIEVEMENT_ID_THE_POWER_WITHIN";
        public const string achievement_limitation_controller = "ACHIEVEMENT_ID_LIMITATION_CONTROLLER";
        public const string achievement_not_what_you_think = "ACHIEVEMENT_ID_NOT_WHAT_YOU_THINK";
        public const string achievement_first_female_henchman_encounter = "ACHIEVEMENT_ID_FIRST_FEMALE_HENCHMAN_ENCOUNTER";
        public const string achievement_the_prince_has_fallen = "ACHIEVEMENT_ID_THE_PRINCE_HAS_FALLEN";
        /// <summary>
        /// When adding an entry, note that the compiler rejects duplicate field names but accepts
        /// duplicate values, so two fields could hold the same id unnoticed.
        /// </summary>
        public const string achievement_first_encounter = "ACHIEVEMENT_ID_FIRST_ENCOUNTER";
    }
}
