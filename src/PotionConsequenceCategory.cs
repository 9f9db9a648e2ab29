namespace CustomLogic
{
	/// <summary>
	/// Used as the index of GeneralDifficultyData.PotionTypeCountsByCategory: 1 is the kindest, 4
	/// the meanest.
	/// </summary>
	public enum PotionConsequenceCategory
	{
		None,
		VeryNice,
		Nice,
		Mean,
		VeryMean
	}
}
