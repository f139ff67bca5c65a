/*
 * Translated strings are grouped in nested static classes that match the groups in ScriptTerms.
 * Each property passes its term to LocalizationManager.GetTranslation and keeps no copy. A caller
 * that stores the returned string keeps the old language after a switch, so read the property
 * again instead.
 */
namespace I2.Loc
{
	/// <summary>
	/// Translations of the terms in ScriptTerms, read from the current language on every access.
	/// </summary>
	public static class ScriptLocalization
	{
		public static class Difficulty
		{
			public static string Difficulty_Easy => LocalizationManager.GetTranslation(ScriptTerms.Difficulty.Difficulty_Easy);
			public static string Difficulty_easyl_description => LocalizationManager.GetTranslation(ScriptTerms.Difficulty.Difficulty_easyl_description);
			public static string Difficulty_normal => LocalizationManager.GetTranslation(ScriptTerms.Difficulty.Difficulty_normal);
			public static string Difficulty_normal_description => LocalizationManager.GetTranslation(ScriptTerms.Difficulty.Difficulty_normal_description);
		}

		public static class common
		{
			public static string Change_difficulty_message => LocalizationManager.GetTranslation(ScriptTerms.common.Change_difficulty_message);
		}
	}
}
