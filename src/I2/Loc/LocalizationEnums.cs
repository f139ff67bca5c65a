/*
 * Enums for I2 translation state, language load flags, plural categories and spreadsheet update
 * modes.
 */
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		Normal = 1,
		AutoTranslated = 2,
	}

	/// <summary>
	/// The values 1, 2 and 4 are separate bits, so they can be combined: DISABLED | NOT_LOADED is
	/// 5.
	/// </summary>
	public enum eLanguageDataFlags
	{
		DISABLED = 1,
		KEEP_LOADED = 2,
		NOT_LOADED = 4,
	}

	public enum ePluralType
	{
		Zero = 0,
		One = 1,
		Two = 2,
		Few = 3,
		Many = 4,
		Plural = 5,
	}

	public enum eSpreadsheetUpdateMode
	{
		None = 0,
		Replace = 1,
		Merge = 2,
		AddNewTerms = 3,
	}
}
