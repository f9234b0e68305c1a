using System;
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Adapter for the GameCircle plugin; every Amazon error is reported under the "Amazon" domain
	/// with code -1 because the plugin responses carry only an error string.
	/// </summary>
	public class GBGameCircleServices : GBGameServicesBase
	{
		public const string AMAZON_ERROR_DOMAIN = "Amazon";
		public const int DEFAULT_AMAZON_ERROR_CODE = -1;

		private bool gbAuthenticated;

		public GBGameCircleServices(string name) : base(name)
		{
		}

		/// <summary>
		/// True only when the plugin says the service is ready and the local player request has
		/// succeeded since the last sign-out.
		/// </summary>
		public override bool IsAuthenticated {
			get { return AGSClient.IsServiceReady() && gbAuthenticated; }
		}

		public override void Authenticate(bool usesLeaderboards, bool usesAchievements)
		{
			// The plugin routes its responses through this component, so it is created before
			// Init when the scene has none.
			if(GameObject.FindObjectsOfType<GameCircleManager>().Length == 0)
				p_AddAmazonGameCircleManager();
			gbAuthenticated = false;
			
			// Declared as null first so the cleanup lambda can capture them and unsubscribe both,
			// whichever init event fires.
			Action initSuccess = null;
			Action<string> initFailure = null;

			//Cleanup the delegates.
			Action cleanupInit = () => {
				AGSClient.ServiceReadyEvent -= initSuccess;
				AGSClient.ServiceNotReadyEvent -= initFailure;
			};

			initSuccess = () => {
				//Clean up the init delegates
				cleanupInit();
				//Create our local delegate. Local pattern modeled after Amazon pattern
				Action<AGSRequestPlayerResponse> LocalPlayerCallback = null;

				//Here for completeness.
				LocalPlayerCallback = (AGSRequestPlayerResponse lpResponse) => {

					//Be sure to remove this callback.
					AGSPlayerClient.RequestLocalPlayerCompleted -= LocalPlayerCallback;
					
					// Service ready is not enough; authentication counts only once a local player
					// has been returned.
					if(lpResponse.IsError()) {
						OnAuthenticateFinished(new GBGameServicesError(lpResponse.error, GBGameServicesErrorCode.NotAuthenticated, AMAZON_ERROR_DOMAIN, DEFAULT_AMAZON_ERROR_CODE));
						return;
					}
					if(lpResponse.player == null) {
						OnAuthenticateFinished(new GBGameServicesError("Null player data from backend", GBGameServicesErrorCode.NotAuthenticated, AMAZON_ERROR_DOMAIN, DEFAULT_AMAZON_ERROR_CODE));
						return;
					}
					
					//Assign the local player and notify listeners.
					gbAuthenticated = true;
					// The player is stored before listeners are notified so LocalPlayer is already
					// set when they run.
					_localPlayer = new GBGameCirclePlayer(lpResponse.player, false, true);
					OnAuthenticateFinished(null);
				};

				//Callback to fire once the player request is complete.
				AGSPlayerClient.RequestLocalPlayerCompleted += LocalPlayerCallback;

				//Request our local player.
				AGSPlayerClient.RequestLocalPlayer(0);

			};
			initFailure = (errorDescription) => {
				//Clean up the init delegates
				cleanupInit();
				//Send out an error.
				var error = new GBGameServicesError(errorDescription, GBGameServicesErrorCode.NotAuthenticated, AMAZON_ERROR_DOMAIN, DEFAULT_AMAZON_ERROR_CODE);
				OnAuthenticateFinished(error);
			};

			//Fire setup to start the auth process
			AGSClient.ServiceReadyEvent += initSuccess;
			AGSClient.ServiceNotReadyEvent += initFailure;

			// Handlers must be subscribed before Init so that a ready or not-ready event raised
			// during Init is not missed.
			AGSClient.Init(usesLeaderboards, usesAchievements, false);

			// Removed first so that repeated calls keep one subscription.
			AGSPlayerClient.OnSignedInStateChangedEvent -= OnSignedInStateChanged;
			AGSPlayerClient.OnSignedInStateChangedEvent += OnSignedInStateChanged;
		}

		private void OnSignedInStateChanged(bool isSignedIn)
		{
			if (!isSignedIn) {
				Log("GameCircle User Signed Out");
				gbAuthenticated = false;
				_localPlayer = null;
			}
		}
		

		private void p_AddAmazonGameCircleManager()
		{
			//Add the Amazon forwarder that facilitates callbacks and responses.
			var go = new GameObject("GameCircleManager");
			go.AddComponent<GameCircleManager>();
		}

		//Show the Amazon GameCircle UI
		public override void ShowGameServicesUI()
		{
			AGSClient.ShowGameCircleOverlay();
		}

		//Show the Amazon leaderboard UI
		public override void ShowLeaderboardUI(string leaderboardID)
		{
			// The plugin overlay is opened without the id, so leaderboardID has no effect here.
			AGSLeaderboardsClient.ShowLeaderboardsOverlay();
		}

		//Show the Amazon Achievements UI
		public override void ShowAchievementsUI()
		{
			AGSAchievementsClient.ShowAchievementsOverlay();
		}
		//Show the Amazon login screen.
		public override void ShowSignInUI()
		{
			AGSClient.ShowSignInPage();
		}

		//Report a score to the specified leaderboard id which corresponds to the Amazon id.
		public override void ReportScore(string leaderboardID, long score)
		{
			//Create our local delegate. Local pattern modeled after Amazon pattern
			Action<AGSSubmitScoreResponse> agsCallback = null;
			
			// The handler removes itself on first completion; two overlapping submissions would
			// each be removed by whichever response arrives first.
			agsCallback = (AGSSubmitScoreResponse response) => {
				//Cleanup the call back
				AGSLeaderboardsClient.SubmitScoreCompleted -= agsCallback;

				//Process the call back
				if(response.IsError()) {
					OnReportScoreFinished(new GBGameServicesError("Submit leaderboard score failed: " + response.error, GBGameServicesErrorCode.ReportError, AMAZON_ERROR_DOMAIN, DEFAULT_AMAZON_ERROR_CODE));
					return;
				}
				OnReportScoreFinished(null);
			};
			
			AGSLeaderboardsClient.SubmitScoreCompleted += agsCallback;
			AGSLeaderboardsClient.SubmitScore(leaderboardID, score, 0);	
		}

		//Report an achievement amount to a specified achievement id which is assumed to correspond to the Amazon id.
		public override void ReportAchievement(string achievementID, int stepsCompleted, double percentComplete)
		{
			//Create our local delegate. Local pattern modeled after Amazon pattern
			Action<AGSUpdateAchievementResponse> agsCallback = null;
			
			agsCallback = (AGSUpdateAchievementResponse response) => {
				//Cleanup the call back
				AGSAchievementsClient.UpdateAchievementCompleted -= agsCallback;
					
				//Process the call back
				if(response.IsError()) {
					OnReportAchievementFinished(new GBGameServicesError("Submit achievement progress failed: " + response.error, GBGameServicesErrorCode.ReportError, AMAZON_ERROR_DOMAIN, DEFAULT_AMAZON_ERROR_CODE));
					return;
				}
				OnReportAchievementFinished(null);
			};
			
			AGSAchievementsClient.UpdateAchievementCompleted += agsCallback;
			// Only percentComplete is sent, cast to float; stepsCompleted is not used by this
			// service.
			AGSAchievementsClient.UpdateAchievementProgress(achievementID, (float)percentComplete, 0);		
		}

		//Show a banner
		public override void ShowBanner(string title, string message)
		{
			Log ("Show banner not supported for "+Name+".");
		}

		//Load scores from amazon.
		public override void LoadScores(string leaderboardID, uint startRank, uint endRank, bool friendsOnly)
		{
			//Gets the scope
			var scope = friendsOnly ? LeaderboardScope.FriendsAllTime : LeaderboardScope.GlobalAllTime;
			//Create our local delegate. Local pattern modeled after Amazon pattern
			Action<AGSRequestScoresResponse> agsCallback = null;
			agsCallback = (AGSRequestScoresResponse response) => {
				//Cleanup the call back
				AGSLeaderboardsClient.RequestScoresCompleted -= agsCallback;
				
				Action<IGBLeaderboardResults, GBGameServicesError> gbCallback = ((lb, error) => {
					if(error != null) {
						OnLoadScoresFinished(null, error);
						return;
					}
					OnLoadScoresFinished(lb, null);
				});
				
				//Process the call back
				var requestedCount = endRank - startRank + 1;
				if(response.IsError()) {
					OnLoadScoresFinished(null, new GBGameServicesError("Load leaderboard scores error: " + response.error, GBGameServicesErrorCode.LoadScoresError, AMAZON_ERROR_DOMAIN, DEFAULT_AMAZON_ERROR_CODE));
					return;
				}
				
				//Request Scores is completed start the load and call the callback;
				new GBGameCircleLeaderboardResults(response.leaderboard, response.scores, (int)requestedCount, LocalPlayer as GBGameCirclePlayer, scope, gbCallback);
			};
			
			AGSLeaderboardsClient.RequestScoresCompleted += agsCallback;
			AGSLeaderboardsClient.RequestScores(leaderboardID, scope, 0);
		}
	}
}
