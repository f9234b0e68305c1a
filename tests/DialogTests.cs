/*
 * Checks that a native alert and the activity indicator stop game time by setting Time.timeScale
 * to 0, then put back the earlier 0.5 when they close.
 */
using UnityEngine;
using Xunit;

namespace Rentavel.Tests
{
	public class DialogTests : TestScene
	{
		[Fact]
		public void AlertStopsGameTimeUntilItsButtonIsPressed()
		{
			Time.timeScale = 0.5f;
			GBNativeAlertDialog.ShowAlert("Saved", "Your game was saved.");
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("OK", AndroidMessage.Last.buttonText);
			AndroidMessage.Last.Press();
			Assert.Equal(0.5f, Time.timeScale);
		}

		[Fact]
		public void ActivityIndicatorStopsGameTimeWhileShown()
		{
			Time.timeScale = 0.5f;
			// Hiding when nothing is shown leaves the scale untouched.
			GBNativeActivityIndicator.HideActivityIndicator();
			Assert.Equal(0.5f, Time.timeScale);

			GBNativeActivityIndicator.ShowActivityIndicator("Loading");
			Assert.True(Handheld.indicatorShown);
			Assert.Equal(0, Time.timeScale);
			GBNativeActivityIndicator.HideActivityIndicator();
			Assert.False(Handheld.indicatorShown);
			Assert.Equal(0.5f, Time.timeScale);

			// Two shows and one hide still restore the scale, so shows do not stack.
			GBNativeActivityIndicator.ShowActivityIndicator("A");
			GBNativeActivityIndicator.ShowActivityIndicator("B");
			GBNativeActivityIndicator.HideActivityIndicator();
			Assert.Equal(0.5f, Time.timeScale);

			// With false as the second argument, the indicator leaves time running.
			GBNativeActivityIndicator.ShowActivityIndicator(null, false);
			Assert.Equal(0.5f, Time.timeScale);
			GBNativeActivityIndicator.HideActivityIndicator();
		}
	}
}
