/*
 * Runs the viewer headless under xUnit, which builds a new instance of the class for each test, so
 * every test gets a freshly loaded scene and Dispose tears it down through PlayerLoop.Unload.
 * Tests press inputs through Viewer.Run and read results from the text screen, one "label: value"
 * line per item, or straight from the scene's components. Screen and Number parse that text, GoTo
 * walks the hour slider one pad press at a time, and Turn and Angle compare angles without the
 * 360-degree wrap.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the scene that the start builds, drives it with the typed commands and reads
/// the screen, then unloads it.
/// </summary>
public class ViewerTests : IDisposable
{
    /// <summary>
    /// The scene loaded for this test; every helper reads the screen and the interface through it.
    /// </summary>
    readonly Viewer m_Viewer;

    public ViewerTests()
    {
        // Sends anything the scene writes to standard error nowhere, for the whole process, so it
        // never reaches the test output.
        Console.SetError(TextWriter.Null);
        m_Viewer = Viewer.Load();
    }

    /// <summary>
    /// Unload calls OnDestroy on scripts that woke, empties PlayerLoop's object list and resets the
    /// skybox and Time.time to 0, so the next test's load starts from nothing.
    /// </summary>
    public void Dispose() => PlayerLoop.Unload();

    /// <summary>
    /// Runs the commands in order; a command that Run refuses fails the test with the command as
    /// the message, and the commands after it never run.
    /// </summary>
    void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(m_Viewer.Run(command), command);
    }

    // The screen's line of that label, without the label.
    string Screen(string label) =>
        m_Viewer.Screen().Split('\n').Single(line => line.StartsWith(label + ": ")).Substring(label.Length + 2);

    // The last number of a line, such as a readout's value or a bagua result.
    float Number(string label) => float.Parse(Screen(label).Split(' ').Last());

    /// <summary>
    /// Ends only when the slider equals the hour exactly, and Slider.value is clamped to
    /// minValue..maxValue, so the hour must lie inside the slider's range.
    /// </summary>
    void GoTo(int hour)
    {
        while (m_Viewer.Interface.timeSlide.value != hour)
            Run(m_Viewer.Interface.timeSlide.value < hour ? "pad-right" : "pad-left");
    }

    /// <summary>
    /// The eight lines that pair a reading with its bagua result, in the order of the expected list
    /// in ThePadStepsTheHourAndEverythingFollows and of the pairs in
    /// RiseAndFallParticlesFollowEachValue.
    /// </summary>
    static readonly string[] BaguaTexts = { "cloudText", "UVText", "pressureText", "humidityText", "windSpeedText", "elevationText", "soilMText", "soilText" };

    [Fact]
    public void StartUpShowsTheFirstPlaceAtItsRecordedHour()
    {
        Assert.Equal("Marsh", Screen("shown"));
        Assert.Equal("Marsh Icon Show Marsh Thumbnail, Hill Icon Hide Hill Thumbnail", Screen("icons"));
        Assert.Equal("8", Screen("hour"));
        Assert.Equal("Original Time: 2019-06-14 08:40", Screen("OriTime"));
        Assert.Equal("GPS: 42.05, -71.32", Screen("gps"));
        Assert.Equal("Partly Cloudy", Screen("weatherState"));
        Assert.Equal("Wind Speed(m/s): 1.5", Screen("windSpeed"));
        Assert.Equal("Soil Moisture(mV): 333.6", Screen("soilMoisture"));
        Assert.Equal("Kan: Water", Screen("TrigramInfo"));
        Assert.Equal("Water", Screen("ElementInfo"));
        Assert.Equal("0.57 (0~1)", Screen("DataInfo"));
        // At hour 8 the sun is 120 degrees round from midnight: the angle is 180 - 8 × 15 = 60
        // degrees, so x = 500 sin 60 = 433.01 and y = 500 cos 60 = 250.
        Assert.Equal("shown at (433.01, 250.00, 0.00)", Screen("sun"));
        // The exposure at hour 8 is 8/12, the same rule as the 7/12 row in
        // ExposureAndSunFollowTheHour.
        Assert.Equal("Marsh Photo, _Rotation 90, _Exposure 0.6666667", Screen("skybox"));
        Assert.Equal("hidden", Screen("laser"));
        Assert.Equal("stopped", Screen("Qian particle"));
    }

    [Fact]
    public void TouchShowsThePanelInFrontOfTheHeadThenHidesIt()
    {
        // A yaw of 90 degrees faces +x, so the panel is expected 3 ahead of the head along x, at a
        // height of 1.6.
        Run("head 90", "touch-start");
        Assert.Equal("Show at (3.00, 1.60, 0.00)", Screen("panel"));
        Run("touch-end");
        Assert.StartsWith("Hide ", Screen("panel"));
    }

    [Fact]
    public void ThePadStepsTheHourAndEverythingFollows()
    {
        // Taken before any step, so the last check can show that going back restores every line
        // exactly.
        string[] atEight = BaguaTexts.Select(Screen).ToArray();
        Run("pad-right");
        Assert.Equal("9:00", Screen("choosedTime"));
        Assert.Equal("Wind Speed(m/s): 1", Screen("windSpeed"));
        Assert.Equal(new[]
        {
            "Cloud Cover(0~1): 0.39 / Bagua Result: -330.79",
            "UV Index(0~11+): 5.7 / Bagua Result: 7.2289996",
            "Atmospheric Pressure(hPa): 1015.9 / Bagua Result: 1013.56",
            "Humidity(0~1): 0.52 / Bagua Result: 1321.4202",
            "Wind Speed(m/s): 1 / Bagua Result: -1014.38",
            "Elevation(m): 12.5 / Bagua Result: 17.810001",
            "Soil Moisture(mV): 331.7 / Bagua Result: 340.2",
            "Soil Temperature(°C): 14.2 / Bagua Result: 18.9",
        }, BaguaTexts.Select(Screen));
        // Number takes the last word of each line, so this compares the pressure's bagua result
        // with the effect's y scale.
        Assert.Equal(Number("pressureText"), Number("pressure effect y scale"));
        Assert.Equal(Number("elevationText"), Number("elevation effect y"));
        // _EAmount is ten times _EScale: -330.79 × 10, written as the float -3307.9001.
        Assert.Equal("_EScale -330.79, _EAmount -3307.9001", Screen("cloud"));
        Assert.Equal("RGBA(0.500, 0.400, -17.900, 1.000)", Screen("soil temperature _MainColor"));
        // The wind speed falls from 1.5 to 1, so the wind's add/sub particle plays Sub.
        Assert.Contains("WSaddSub Sub", Screen("rising/falling"));

        Run("pad-left");
        Assert.Equal("8", Screen("hour"));
        Assert.Equal(atEight, BaguaTexts.Select(Screen));
    }

    [Fact]
    public void ButtonTwoShowsTheNextPlaceAndWrapsToTheFirst()
    {
        Run("button-two", "wait 6");
        Assert.Equal("Hill", Screen("shown"));
        Assert.Equal("Marsh Icon Hide Marsh Thumbnail, Hill Icon Show Hill Thumbnail", Screen("icons"));
        Assert.Equal("Hill Photo, _Rotation 200, _Exposure 0.8", Screen("skybox"));
        Assert.Equal("Original Time: 2019-06-15 15:20", Screen("OriTime"));
        Assert.Equal("Wind Speed(m/s): 5.6", Screen("windSpeed"));
        Assert.Equal("Hill Ambience, volume 1, playing", Screen("ambient"));

        // With two places the index wraps from the second back to the first, which shows its
        // recorded hour of 8 again.
        Run("button-two");
        Assert.Equal("Marsh", Screen("shown"));
        Assert.Equal("8", Screen("hour"));
    }

    [Fact]
    public void PadUpTurnsTheDiagramOnlyOnceTheRotationHasEnded()
    {
        Run("wait 1", "pad-up");
        Assert.Equal("Qian_Pos, highlighted Qian", Screen("bagua"));
        Assert.Equal("Qian: Heaven", Screen("TrigramInfo"));
        Assert.Equal("Metal", Screen("ElementInfo"));
        Assert.Equal("1016 hPa", Screen("DataInfo"));
        Assert.Equal("P_Earth_Metal, D_Fire_Metal", Screen("widened"));
        Assert.Equal("shown, Qian Particle", Screen("trigram particle"));
        Assert.Equal("(1.00, 1.00, 1.20, 2.00)", Screen("trail _MainColor"));
        Assert.Equal("Qian Transition", Screen("transition"));
        Assert.Equal("playing", Screen("Qian particle"));

        AudioSource click = m_Viewer.Interface.baguaController.GetComponent<AudioSource>();
        Run("wait 0.5");
        Assert.False(click.isPlaying);
        // Half a second after the turn the diagram refuses a second turn, yet the click still
        // sounds, and Qian stays highlighted.
        Run("pad-up");
        Assert.True(click.isPlaying);
        Assert.Equal("Qian_Pos, highlighted Qian", Screen("bagua"));
        Assert.Equal("Qian: Heaven", Screen("TrigramInfo"));
    }

    [Fact]
    public void TheTriggerShowsTheOriginalPhotoWhileHeld()
    {
        Run("trigger-down");
        Assert.Equal("shown", Screen("big ball"));
        Assert.Equal("shown", Screen("laser"));
        Assert.StartsWith("Marsh Original Photo,", Screen("skybox"));
        Run("trigger-up");
        Assert.Equal("hidden", Screen("big ball"));
        Assert.Equal("hidden", Screen("laser"));
        Assert.StartsWith("Marsh Photo,", Screen("skybox"));
    }

    [Fact]
    public void TheGraphsHoldTheShownPlacesLists()
    {
        Run("button-two");
        Interface i = m_Viewer.Interface;
        // After button-two the second environment is shown, so its data holds the lists that the
        // graphs should draw.
        var data = JsonUtility.FromJson<JsonForSEData>(m_Viewer.Library.m_Environments[1].NormalData.text);
        var lists = new[] { data.ECGRaw, data.EEGRaw.leftEar, data.EEGRaw.leftForehead, data.EEGRaw.rightEar, data.EEGRaw.rightForehead };
        var graphs = new[] { i.ECGGraph, i.EEGLeftEar, i.EEGLeftForehead, i.EEGRightEar, i.EEGRightForehead };
        for (int g = 0; g < graphs.Length; g++)
        {
            LineRenderer line = graphs[g].GetComponent<LineRenderer>();
            var points = Enumerable.Range(0, line.positionCount).Select(line.GetPosition);
            // Each value becomes a point at x = its index, y = the value and z = 0; x is cast to
            // int to compare with the index.
            Assert.Equal(lists[g].Select((value, k) => (k, value, 0f)), points.Select(p => ((int)p.x, p.y, p.z)));
        }
    }

    [Fact]
    public void TheWindFractalTurnsAtTheWindResult()
    {
        Transform fractal = m_Viewer.Interface.windEffect.transform;
        float speed = Number("windSpeedText");
        Assert.Equal(speed, m_Viewer.Interface.windEffect.GetComponent<FractalNew>().maxRotationSpeed);
        float yaw = fractal.localEulerAngles.y;
        Run("wait 0.25");
        // Turn removes the wrap: from 350 to 10 it gives ((10 - 350) % 360 + 540) % 360 - 180 =
        // 20, so a yaw crossing 360 still counts as a 20-degree turn.
        Assert.Equal(Turn(0, speed * 0.25f), Turn(yaw, fractal.localEulerAngles.y), 2);
    }

    // The signed turn from one angle to another, in -180..180 degrees.
    static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    [Fact]
    public void TheBlockHasOneBlockPerPixelPlacedUnderItsParent()
    {
        // The first place's terrain grid; its objList holds one block for each pixel of a 3 × 2
        // height map.
        GameObject[] blocks = m_Viewer.Library.m_Environments[0].SceneObjects.GetComponentsInChildren<TerrainGrid>()[0].objList;
        Assert.Equal(6, blocks.Length);
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 2; y++)
            {
                // The start's height map: greys from 0.2 in steps of 0.1, row by row from the bottom;
                // ten layers high, the parent scaled to 0.1 and moved.
                float grey = 0.2f + 0.1f * (y * 3 + x);
                // The list runs column by column: at x = 1, y = 1 the grey is 0.2 + 0.1 × 4 = 0.6,
                // the block is blocks[3] and it sits at (-3.2, -5.4, 13.2).
                GameObject block = blocks[x * 2 + y];
                Assert.Equal(new Vector3(-3.3f + 0.1f * x, -6f + grey, 13.1f + 0.1f * y).ToString(), block.transform.position.ToString());
                Assert.Equal(new Color(grey, grey, grey).ToString(), block.GetComponent<Renderer>().sharedMaterial.color.ToString());
            }
    }

    [Fact]
    public void TheOrbiterCirclesTheCentreAtItsSpeed()
    {
        Vector3 centre = m_Viewer.Interface.centerObject.transform.position;
        Vector3 before = m_Viewer.Orbiter.position - centre;
        Run("wait 1");
        Vector3 after = m_Viewer.Orbiter.position - centre;
        // One second's wait turns the orbiter 60 degrees about the centre in the x-z plane, while
        // the next check holds its horizontal radius fixed.
        Assert.Equal(60f, Turn(Angle(before), Angle(after)), 2);
        Assert.Equal(MathF.Sqrt(before.x * before.x + before.z * before.z), MathF.Sqrt(after.x * after.x + after.z * after.z), 3);
        // The height follows the time since loading: the second's last frame began at 1 s.
        Assert.Equal(MathF.Sin(100), m_Viewer.Orbiter.position.y, 3);
    }

    /// <summary>
    /// The heading in the x-z plane in degrees, counted from +x towards +z: (0, 0, 1) gives 90.
    /// </summary>
    static float Angle(Vector3 v) => MathF.Atan2(v.z, v.x) * 180f / MathF.PI;

    [Fact]
    public void TheFootTakesOnlyTheHeadsYaw()
    {
        m_Viewer.Camera.transform.rotation = Quaternion.Euler(20, 30, 10);
        // One frame lets the foot follow; pitch 20 and roll 10 are dropped and only the yaw of 30
        // remains.
        PlayerLoop.Frame();
        Assert.Equal(new Vector3(0, 30, 0).ToString(), m_Viewer.Foot.rotation.eulerAngles.ToString());
    }

    [Fact]
    public void AfterQuitTheControllerReachesNothing()
    {
        // Taken before Unload, which empties the scene's object list, so the interface can still
        // be checked afterwards.
        Interface i = m_Viewer.Interface;
        PlayerLoop.Unload();
        OculusInput.OnTouchStart.Invoke();
        OculusInput.OnTouchpadRightUp.Invoke();
        OculusInput.OnButtonTwoDown.Invoke();
        // The touch, pad and button events after unloading leave the panel hidden, the hour at 8
        // and the place at the first.
        Assert.Equal("Hide", i.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).stateName);
        Assert.Equal(8, i.timeSlide.value);
        Assert.Equal(0, i.m_Index);
        Assert.Null(OculusInput.OnButtonTriggerDown);
        Assert.Null(OculusInput.OnButtonTriggerUp);
    }

    [Fact]
    public void TheHourStopsAtBothEndsWithoutAClick()
    {
        AudioSource click = m_Viewer.Interface.GetComponent<AudioSource>();
        GoTo(0);
        Run("wait 1", "pad-left");
        // At hour 0 a further pad-left leaves the hour at 0, and the interface's click does not
        // play.
        Assert.Equal("0", Screen("hour"));
        Assert.False(click.isPlaying);
        GoTo(23);
        Run("wait 1", "pad-right");
        Assert.Equal("23", Screen("hour"));
        Assert.False(click.isPlaying);
    }

    [Fact]
    public void TheRingWrapsFromGenToKanAndLiPlaysTheHeartbeat()
    {
        // Eight presses of pad-up from the starting Kan go once round the ring and end on Kan
        // again.
        string[] texts = { "Qian: Heaven", "Dui: Marsh", "Kun: Earth", "Li: Fire", "Xun: Wind", "Zhen: Thunder", "Gen: Mountain", "Kan: Water" };
        foreach (string text in texts)
        {
            Run("wait 1", "pad-up");
            string trigram = text.Split(':')[0];
            Assert.Equal(trigram + "_Pos, highlighted " + trigram, Screen("bagua"));
            Assert.Equal(text, Screen("TrigramInfo"));
            // Reaching Li switches the ambient sound to the place's heartbeats.
            if (trigram == "Li")
                Assert.Matches("^Marsh Heartbeats, .*playing$", Screen("ambient"));
        }
    }

    [Fact]
    public void ExposureAndSunFollowTheHour()
    {
        // While the sun shows, the exposure is hour/12 before noon and 12/hour after it (7/12 at
        // 7, 12/17 at 17); at 6 and at 19 the sun is hidden.
        foreach ((int hour, float exposure, bool sun) in new[]
        {
            (4, 0.4f, false), (6, 0.5f, false), (7, 7f / 12f, true), (12, 1f, true),
            (15, 0.8f, true), (17, 12f / 17f, true), (19, 12f / 19f, false), (20, 0.4f, false),
        })
        {
            GoTo(hour);
            Assert.Equal(exposure, RenderSettings.skybox.GetFloat("_Exposure"), 5);
            Assert.Equal(sun, m_Viewer.Interface.sunObject.activeSelf);
            // 500 above the centre at noon, 15 degrees further round for each hour.
            float angle = (180 - hour * 15) * MathF.PI / 180;
            Vector3 position = m_Viewer.Interface.sunObject.transform.position;
            Assert.Equal(500 * MathF.Sin(angle), position.x, 2);
            Assert.Equal(500 * MathF.Cos(angle), position.y, 2);
        }
    }

    [Fact]
    public void RiseAndFallParticlesFollowEachValue()
    {
        var pairs = new[]
        {
            ("cloudCover", "CC", "cloudText"), ("uvIndex", "UV", "UVText"), ("atmosphericPressure", "AP", "pressureText"),
            ("humidity", "Hu", "humidityText"), ("windSpeed", "WS", "windSpeedText"), ("elevation", "El", "elevationText"),
            ("soilMoisture", "SM", "soilMText"), ("soilTemperature", "ST", "soilText"),
        };
        // 8 to 9 and back turns every change round; from 8 to 7 the pressure and the elevation stay.
        string[] playing = null;
        foreach (string command in new[] { "pad-right", "pad-left", "pad-left" })
        {
            // Each reading and its bagua result from before the step, to compare with the values
            // after it.
            var before = pairs.Select(p => (raw: Number(p.Item1), bagua: Number(p.Item3))).ToArray();
            Run(command);
            playing = Screen("rising/falling").Split(", ");
            for (int k = 0; k < pairs.Length; k++)
            {
                string addSub = pairs[k].Item2 + "addSub", yinYang = pairs[k].Item2 + "yinYang";
                // Expected gives null when the value is unchanged, and SingleOrDefault gives null
                // when no particle with that prefix plays, so an unchanged value must have none.
                Assert.Equal(Expected(addSub, before[k].raw, Number(pairs[k].Item1), "Add", "Sub"), playing.SingleOrDefault(p => p.StartsWith(addSub)));
                Assert.Equal(Expected(yinYang, before[k].bagua, Number(pairs[k].Item3), "LaoYang", "LaoYin"), playing.SingleOrDefault(p => p.StartsWith(yinYang)));
            }
        }
        // After the last step, from 8 to 7, neither the pressure's nor the elevation's add/sub
        // particle plays.
        Assert.DoesNotContain(playing, p => p.StartsWith("APaddSub") || p.StartsWith("EladdSub"));
    }

    /// <summary>
    /// For example, going from 1.5 to 1 with "Add" and "Sub" gives the particle name followed by "
    /// Sub".
    /// </summary>
    static string Expected(string particle, float before, float after, string rise, string fall) =>
        after > before ? particle + " " + rise : after < before ? particle + " " + fall : null;
}
