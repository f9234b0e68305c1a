/*
 * Holds what every game-services implementation shares: the four completion events, a name, the
 * local player field, verbosity and logging. A wrapper passes its platform peer to
 * RegisterPeerEventListeners so the peer's completion events run the On...Finished handlers. Those
 * handlers log errors when Verbose is set and then raise this object's matching event. Subclasses
 * supply authentication and the request methods, and they call the same handlers to report
 * results.
 */
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Base build prior to platform specific implementations including common build and utility methods.
	/// </summary>
	public abstract class GBGameServicesBase : IGBGameServices
	{
		private string _Name;

		public GBGameServicesBase(string name) 
		{	
			_Name = name;
		}
		
		public event GBGameServicesCallback AuthenticateFinished;
		public event GBGameServicesCallback ReportScoreFinished;
		public event GBGameServicesCallback ReportAchievementFinished;
		public event GBGameServicesLeaderboardCallback LoadScoresFinished;
		
		public virtual string Name { get { return _Name; } }

		public abstract bool IsAuthenticated { get; }
		
		/// <summary>
		/// Left null here; subclasses set it, and LocalPlayer returns it unless overridden.
		/// </summary>
		protected IGBPlayer _localPlayer;
		
		
		protected void RegisterPeerEventListeners(IGBGameServices peer)
		{
			// A null peer registers nothing, so no peer result reaches this object's events.
			if(peer != null)
			{
				peer.AuthenticateFinished += OnAuthenticateFinished;
				peer.ReportScoreFinished += OnReportScoreFinished;
				peer.ReportAchievementFinished += OnReportAchievementFinished;
				peer.LoadScoresFinished += OnLoadScoresFinished;
			}
		}

		/// <summary>
		/// Virtual so a subclass can clear its own state before the event is raised; an override
		/// must call this base version, or listeners never hear the result.
		/// </summary>
		protected virtual void OnAuthenticateFinished(GBGameServicesError error)
		{
			if(error != null && Verbose)
			{
				Log("Authentication error: " + error.ToString());
			}
			
			p_DistributeEvent(AuthenticateFinished, error);
		}
		
		protected void OnReportScoreFinished(GBGameServicesError error)
		{
			if(error != null && Verbose)
			{
				Log("ReportScore error: " + error.ToString());
			}
			
			p_DistributeEvent(ReportScoreFinished, error);
		}
		
		protected void OnReportAchievementFinished(GBGameServicesError error)
		{
			if(error != null && Verbose)
			{
				Log("ReportAchievement error: " + error.ToString());
			}
			
			p_DistributeEvent(ReportAchievementFinished, error);
		}
		
		protected void OnLoadScoresFinished(IGBLeaderboardResults results, GBGameServicesError error)
		{
			if(error != null && Verbose)
			{
				Log("LoadScores error: " + error.ToString());
			}
			
			p_DistributeEvent(LoadScoresFinished, results, error);
		}

		private void p_DistributeEvent(GBGameServicesCallback eventHandler, GBGameServicesError error)
		{
			// The delegate is copied to a local first so the null check and the call see the same
			// subscriber list.
			GBGameServicesCallback handler = eventHandler;			
			if(handler != null)
			{
				handler(error);
			}
		}
		
		private void p_DistributeEvent(GBGameServicesLeaderboardCallback eventHandler, IGBLeaderboardResults results, GBGameServicesError error)
		{
			GBGameServicesLeaderboardCallback handler = LoadScoresFinished;
			
			if(handler != null)
			{
				handler(results, error);
			}
		}

		protected void Log(string msg)
		{
			Debug.Log(CreateLogString(msg));
		}

		private string CreateLogString(string msg)
		{
			string s = "Game Services (" + Name + "): " + msg;

			// The tag reflects IsAuthenticated at the moment the message is built, so a line
			// logged during sign-in can carry it even when sign-in then succeeds.
			if(!IsAuthenticated)
			{
				s += " [NOT AUTHENTICATED]";
			}

			return s;
		}
		
		
		private bool _verbose = true;
		
		public virtual bool Verbose
		{
			get { return _verbose; }
			set { _verbose = value; }
		}
		
		public virtual IGBPlayer LocalPlayer { get { return _localPlayer; } }
		

		
		public abstract void Authenticate(bool usesLeaderboards, bool usesAchievements);
		
		public abstract void ShowGameServicesUI();
		
		public abstract void ShowLeaderboardUI(string leaderboardID);
		
        public abstract void ShowAchievementsUI();

		public abstract void ShowSignInUI();
		
		public abstract void ReportScore(string leaderboardID, long score);

		public abstract void ReportAchievement(string achievementID, int stepsCompleted, double percentComplete);

		public abstract void ShowBanner(string title, string message);

		public abstract void LoadScores(string leaderboardID, uint startRank, uint endRank, bool friendsOnly);
	}
}
