namespace Rentavel
{
	/// <summary>
	/// The GBGameServicesError codes the services report under.
	/// </summary>
	public static class GBGameServicesErrorCode
	{
		public const int NotAuthenticated = GBGameServicesError.NOT_AUTHENTICATED;
		public const int ReportError = GBGameServicesError.SUBMIT_SCORE_ERROR;
		public const int LoadScoresError = GBGameServicesError.LOAD_LEADERBOARD_SCORES_ERROR;
	}
}
