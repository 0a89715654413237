/*
 * Tests the rate prompt, quitting, metrics, the frame-rate text, external links and the debug
 * button. The rate prompt tests load a Google store build state and count prompts by matching log
 * lines through RateDialogs. Their visits are direct RateMe.CheckRateChances calls, with visit
 * counts and the install date kept in PlayerPrefs. The other tests build a base scene with buttons
 * and a menu camera and tap them, or send messages through Messenger and read the results back
 * from the log or from components.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>J31 settings, platform and analytics.</summary>
public class SettingsTests : Game
{
	/// <summary>
	/// With this build state loaded, RateMe's prompts appear in the log as Android Java calls.
	/// </summary>
	const string GoogleBuild = "<BuildInformation><ads>ADMOB</ads><payType>PAY</payType><store>GOOGLE</store></BuildInformation>";

	[Fact]
	public void RateMeAsksOnTheFirstVisitThenCountsVisitsAndDays()
	{
		Host.Build(delegate {
			CustomBuildManager builds = Add<CustomBuildManager>("Builds");
			builds.buildState = new CustomBuildState();
			builds.buildState.saveState = new TextAsset(GoogleBuild);
		});
		Host.Frame(0.1f);

		// A missing count reads as 0 and counts as 20, so the first visit asks at once.
		RateMe.CheckRateChances();
		Assert.True(Logged("AndroidJNI.AttachCurrentThread"));
		// The first visit asks, sets the count to 1 and leaves firstRun empty.
		Assert.Equal(1, RateDialogs());
		Assert.Equal(1, PlayerPrefs.GetInt("rateMeChances"));
		Assert.Equal("", PlayerPrefs.GetString("firstRun"));

		// The second visit records the install date and moves the count to 2 without asking.
		RateMe.CheckRateChances();
		Assert.Equal(2, PlayerPrefs.GetInt("rateMeChances"));
		Assert.NotEqual("", PlayerPrefs.GetString("firstRun"));
		RateMe.CheckRateChances();
		// The third visit reads 0 days since install, so it does not ask again.
		Assert.True(Logged("daysSinceInstall = 0"));
		Assert.Equal(3, PlayerPrefs.GetInt("rateMeChances"));
		Assert.Equal(1, RateDialogs());

		// Ten days after the install the next visit asks again.
		PlayerPrefs.SetString("firstRun", System.DateTime.Now.AddDays(-11).ToString());
		// Eleven days back passes the ten-day mark, so this visit asks and the count resets to 1.
		RateMe.CheckRateChances();
		Assert.Equal(2, RateDialogs());
		Assert.Equal(1, PlayerPrefs.GetInt("rateMeChances"));

		// That prompt clears the install date, so the visit after it does not ask again.
		RateMe.CheckRateChances();
		Assert.Equal(2, RateDialogs());
	}

	[Fact]
	public void RateMeReadsTheInstallDateAfterTheLocaleChanges()
	{
		// Starting at 1 makes the first call behave as a second visit, writing the install date
		// under the altered culture.
		PlayerPrefs.SetInt("rateMeChances", 1);
		CultureInfo local = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		local.DateTimeFormat.LongTimePattern = "h:mm:ss tt";
		// Both designators are the same word, and the long time pattern is 12-hour. The written
		// date must still parse back under the invariant culture and read 0 days.
		local.DateTimeFormat.AMDesignator = local.DateTimeFormat.PMDesignator = "Uhr";
		CultureInfo.CurrentCulture = local;
		RateMe.CheckRateChances();
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		RateMe.CheckRateChances();
		Assert.True(Logged("daysSinceInstall = 0"));
	}

	static int RateDialogs()
	{
		// Counts the logged Java calls that end in AppRater.showRateDialog, one for each prompt
		// shown.
		return Host.log.FindAll(l => l.StartsWith("AndroidJavaObject.Call") && l.EndsWith("AppRater.showRateDialog")).Count;
	}

	[Fact]
	public void QuitSavesProgressAndTheBackKeyQuitsOnAndroidOnly()
	{
		QuitApplication quit = null;
		Camera cam = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			quit = Button("Quit", new Vector3(0, 0, 10)).AddComponent<QuitApplication>();
			cam = MenuInput(false);
		});
		Host.Frame(0.05f);
		StatisticTracker.AddCoins(4);
		StatisticTracker.player.highestStreak.item = 2;
		Tap(cam, quit);
		// The 5 is the 4 coins added plus the 1 already held. Quitting also saves the highest
		// streak.
		Assert.Equal(5, PlayerPrefs.GetInt("Player-coinTotal"));
		Assert.Equal(2, PlayerPrefs.GetInt("Player-highestStreak"));
		Assert.True(Logged("QUIT"));
		Assert.Single(Host.log.FindAll(l => l == "Application.Quit"));

		// Escape quits nothing on the default platform, but once the platform is Android it adds a
		// second Application.Quit.
		Host.Key(KeyCode.Escape);
		Host.Frame(0.05f);
		Assert.Single(Host.log.FindAll(l => l == "Application.Quit"));
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Key(KeyCode.Escape);
		Host.Frame(0.05f);
		Assert.Equal(2, Host.log.FindAll(l => l == "Application.Quit").Count);
	}

	[Fact]
	public void MetricsReachAnalyticsAndTheFrameRateIsAveraged()
	{
		TextMesh fps = null;
		Host.Build(delegate {
			Add<PlaytomicRomper>("Metrics");
			Add<RomperMetrics>("Metrics2");
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
			fps = Add<TextMesh>("Fps");
			fps.gameObject.AddComponent<FPSScript>();
		});
		Host.Frame(0.25f);
		Messenger<string, string>.Invoke("metric", "Credits.1", "Purchase");
		Messenger<string, string>.Invoke("metric", "Credits.1", "Purchase");
		// Each metric message becomes one "name/event" entry, and duplicates are kept.
		Assert.Equal(new[] { "Credits.1/Purchase", "Credits.1/Purchase" }, Playtomic.Log.metrics);

		Host.Frames(3, 0.25f);
		// After four 0.25 s frames the text reads 4.0. Eight more frames of 0.125 s bring it only
		// to 4.8, not 8, so the shown rate follows the frames gradually.
		Assert.Equal("4.0", fps.text);
		Host.Frames(8, 0.125f);
		Assert.Equal("4.8", fps.text);
	}

	[Fact]
	public void LinksAndDebugButtons()
	{
		ExternalLink link = null;
		ShowDebug show = null;
		GameObject hidden = null;
		Camera cam = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			link = Button("Link", new Vector3(-2, 0, 10)).AddComponent<ExternalLink>();
			link.url = "http://localhost/more";
			show = Button("Show", new Vector3(2, 0, 10)).AddComponent<ShowDebug>();
			hidden = new GameObject("DebugPanel");
			show.hidden = new[] { hidden };
			cam = MenuInput(false);
		});
		Host.Frame(0.05f);
		// The debug panel starts inactive. Tapping Show activates it and turns
		// StatisticTracker.debug off.
		Assert.False(hidden.active);
		Tap(cam, link);
		Assert.True(Logged("Application.OpenURL http://localhost/more"));

		StatisticTracker.debug = true;
		Tap(cam, show);
		Assert.True(hidden.active);
		Assert.False(StatisticTracker.debug);
	}
}
