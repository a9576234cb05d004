namespace ProjectBB
{
	// In TextTableData.LANGUAGE_KEYWORD's order
	public enum enLanguageType
	{
		KO,
		EN,
		JA,
	}
}
