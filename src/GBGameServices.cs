using System;

namespace Rentavel
{
	/// <summary>
	/// Wrapper implementation of IGBGameServices which forwards all calls to the platform specific implementation for the game.
	/// </summary>
	public class GBGameServices : GBGameServicesBase
	{
	    /// A static reference to the singleton instance.
		private static volatile GBGameServices instance;
		
		/// An object used to ensure thread safety while creating singleton instance
		private static object syncRoot = new Object();
		
		/// GBGameServices is a singleton class, access the singleton instance using this property.
		public static GBGameServices Instance
		{
			// Double-checked locking: the volatile field plus the second null check inside the
			// lock ensure that only one instance is ever created across threads.
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new GBGameServices();
						}
					}
				}
				
				return instance;
			}
		}
		
		private GBGameServices() : base(null)
		{
			// The peer is fixed to GameCircle here; everything this wrapper reports or loads goes
			// through it.
			Peer = new GBGameCircleServices("GameCircle");
			// The peer's completion events are routed into this wrapper's On* handlers, so
			// subscribers listen here and not on the peer.
			RegisterPeerEventListeners(Peer);
		}


		public override string Name { get { return Peer.Name; } }
		public override bool IsAuthenticated { get { return Peer.IsAuthenticated; } }
		public override IGBPlayer LocalPlayer { get { return Peer.LocalPlayer; } }

		public override bool Verbose {
			get { return Peer.Verbose; }
			set { Peer.Verbose = value; }
		}
		
		protected bool UsesLeaderboards {get; private set;}
		protected bool UsesAchievements {get; private set;}

		private bool AuthenticationInProgress {get; set;}
		private bool TriedAuthenticate { get; set; }
		
		private IGBGameServices Peer {get; set;}
				
		private GBGameServicesCallback AuthenticateFinishedAction {get; set;}


		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#Authenticate()
		 */
		public override void Authenticate(bool usesLeaderboards, bool usesAchievements)
		{
			// The flags are stored even when already authenticated, so later re-authentication
			// through p_AuthenticateIfNeeded reuses the latest values.
			TriedAuthenticate = true;

			UsesLeaderboards = usesLeaderboards;
			UsesAchievements = usesAchievements;
			
			// A second call made while a request is running starts nothing and answers nothing at
			// once; the running request's end reaches the listeners. Only when already signed in
			// does it answer success at once.
			if(!IsAuthenticated && !AuthenticationInProgress)
			{
				Log("Authenticate " + Name + " Game Services (leaderboards=" + usesLeaderboards + ", achievemvents=" + usesAchievements +")");
				AuthenticationInProgress = true;
				Peer.Authenticate(usesLeaderboards, usesAchievements);
			}
			else if(IsAuthenticated)
			{
				OnAuthenticateFinished(null);
			}
		}
		
		protected override void OnAuthenticateFinished(GBGameServicesError error)
		{
			// This is cleared before callbacks run so that a callback may start a new
			// Authenticate.
			AuthenticationInProgress = false;
			
			if(error == null)
			{
				// Assumes the peer has set LocalPlayer by the time it reports success; a null
				// player here would throw.
				Log("Local Player Authenticated: " + LocalPlayer.ID + "; Alias=" + LocalPlayer.Alias + "; Display Name=" + LocalPlayer.DisplayName);
			}

			if(AuthenticateFinishedAction != null)
			{
				// The pending action is taken and cleared before it runs so it fires only once,
				// even if it triggers another authentication.
				var action = AuthenticateFinishedAction;
				AuthenticateFinishedAction = null;
				action(error);
			}
			
			base.OnAuthenticateFinished(error);
		}

		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowGameServicesUI()
		 */
		public override void ShowGameServicesUI()
		{
			p_AuthenticateIfNeeded(true, delegate(GBGameServicesError authError) {
				if(authError == null)
				{
					Log("Showing Game Services UI");
					Peer.ShowGameServicesUI();
				}
				else
				{
					Log("Not Showing Game Services UI - authentication failed");
				}
			});
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowLeaderboardUI(java.lang.String)
		 */
		public override void ShowLeaderboardUI(string leaderboardID)
		{
			p_AuthenticateIfNeeded(true, delegate(GBGameServicesError authError) {
				if(authError == null)
				{
					Log("Showing Game Services Leaderboard UI");
	            	Peer.ShowLeaderboardUI(leaderboardID);
				}
				else
				{
					Log("Not Showing Game Services Leaderboard UI - authentication failed");
				}
			});
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowSignInUI()
		 */
		public override void ShowSignInUI()
		{
			Log("Showing Game Services Sign In UI");
            // This does not require authentication, since it is the fallback when sign-in fails.
            Peer.ShowSignInUI();
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowAchievementsUI()
		 */
		public override void ShowAchievementsUI()
		{
			p_AuthenticateIfNeeded(true, delegate(GBGameServicesError authError) {
				if(authError == null)
				{
					Log("Showing Game Services Achievement UI");
		            Peer.ShowAchievementsUI();
				}
				else
				{
					Log("Not Showing Game Services Achievement UI - authentication failed");
				}
			});			
		}

		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ReportScore(java.lang.String, int)
		 */
		public override void ReportScore(string leaderboardID, long score)
		{
			// Reports, achievements and score loads fail immediately with NOT_AUTHENTICATED and
			// never trigger sign-in themselves.
			if(IsAuthenticated)
			{
				Log("Report Score: " + leaderboardID + "=" + score);
				Peer.ReportScore(leaderboardID, score);
			}
			else
			{
				OnReportScoreFinished(new GBGameServicesError("User Not Authenticated", GBGameServicesError.NOT_AUTHENTICATED));
			}
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ReportAchievement(java.lang.String, int, double)
		 */
		public override void ReportAchievement(string achievementID, int stepsCompleted, double percentComplete)
		{
			if(IsAuthenticated)
			{
				Log("Report Achievement: " + achievementID + "=" + stepsCompleted + ", " + percentComplete + "%");
				Peer.ReportAchievement(achievementID, stepsCompleted, percentComplete);
			}
			else
			{
				OnReportAchievementFinished(new GBGameServicesError("User Not Authenticated", GBGameServicesError.NOT_AUTHENTICATED));
			}
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#ShowBanner(java.lang.String, java.lang.String)
		 */
		public override void ShowBanner(string title, string message)
		{
			Log("Show Banner: " + title + "=" + message);
			Peer.ShowBanner(title, message);
		}
		
		/* (non-Javadoc)
		 * @see Rentavel.IGBGameServices#LoadScores(java.lang.String, int, int, boolean)
		 */
		public override void LoadScores (string leaderboardID, uint startRank, uint endRank, bool friendsOnly)
		{
			if(IsAuthenticated)
			{
				Log("Load scores for " + leaderboardID + ": range=" + startRank + ", " + endRank + "; friendsOnly=" + friendsOnly);
				Peer.LoadScores(leaderboardID, startRank, endRank, friendsOnly);
			}
			else
			{
				OnLoadScoresFinished(null, new GBGameServicesError("User Not Authenticated", GBGameServicesError.NOT_AUTHENTICATED));
			}
		}

		/// <summary>
		/// Authenticates if needed. After. Do action.
		/// </summary>
		/// <param name="showSignInOnError">If set to <c>true</c> then call {@code ShowSignInUI}.</param>
		/// <param name="action">Action.</param>
		private void p_AuthenticateIfNeeded(bool showSignInOnError, GBGameServicesCallback action)
		{
			if(IsAuthenticated) 
			{
				action(null);
			}
			else 
			{
				// Only one pending action is kept; a second UI request made before sign-in
				// finishes replaces the first.
				AuthenticateFinishedAction = delegate(GBGameServicesError authError) 
				{
					// On failure with showSignInOnError, the sign-in UI is shown and the action
					// never runs.
					if(showSignInOnError && authError != null)
					{
						ShowSignInUI();
					}
					else
					{
						action(authError);
					}
				};
				Authenticate(UsesLeaderboards, UsesAchievements);
			}
		}
    }
}
