// The start: the host's part. It builds in code the objects that the Unity scene would hold (art
// and sound are named placeholders), loads them in the engine stand-in's player loop, turns typed
// commands into the Oculus controller's events and the headset's turns, and prints the screen in
// place of the renderer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the scene without a headset: Load builds in code the objects that the Interface script
/// expects, fills each of its fields by reflection, gives every new object's renderers a material
/// of their own named after the object, and plays one frame. Main prints Screen, then hands each
/// typed line to Run, which raises the matching OculusInput event, turns the camera or steps
/// frames, and plays a frame after most accepted commands. Screen reads back the state that the
/// scripts left on objects, materials, audio sources and animators, one labelled line each.
/// Trigrams fixes one order shared by the bagua triggers, the button objects, the transition
/// objects and the two trigram material arrays.
/// </summary>
public class Viewer
{
    /// <summary>
    /// Printed instead of the screen whenever Run rejects a line.
    /// </summary>
    public const string Commands = "commands: touch-start, touch-end, pad-left, pad-right, button-two, pad-up, trigger-down, trigger-up, wait SECONDS, head YAW, quit";

    /// <summary>
    /// Index k of transitionEffect, allTrigramResults and trigramMats belongs to Trigrams[k],
    /// because all three are built from this array with Select; Kan, at index 0, is the bagua's
    /// starting state and the only button that starts highlighted.
    /// </summary>
    static readonly string[] Trigrams = { "Kan", "Qian", "Dui", "Kun", "Li", "Xun", "Zhen", "Gen" };

    public Interface Interface;
    public PhotoLibrary Library;
    public Camera Camera;
    /// <summary>
    /// Not wired into Interface; Screen prints their world position and yaw.
    /// </summary>
    public Transform Orbiter, Foot;

    static void Main()
    {
        // The first screen is printed before any command is read.
        Viewer viewer = Load();
        Console.Write(viewer.Screen());
        string line;
        // Ends on end of input or a line that is only "quit" around spaces; a rejected line prints
        // Commands instead of the screen.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(viewer.Run(line) ? viewer.Screen() : Commands + "\n");
        PlayerLoop.Unload();
    }

    /// <summary>Builds the scene and plays its first frame.</summary>
    public static Viewer Load()
    {
        // Screen appends floats, such as the slider value, through their ToString, so the
        // invariant culture keeps a point as the decimal mark whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var viewer = new Viewer();
        viewer.Camera = Obj("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        viewer.Camera.transform.position = new Vector3(0, 1.6f, 0);
        // Made before the first frame, since SkyboxController writes its texture and _Rotation
        // onto this material and would fail on a null skybox.
        RenderSettings.skybox = new Material("Skybox");

        viewer.Library = Obj("PhotoLibrary", null, typeof(PhotoLibrary)).GetComponent<PhotoLibrary>();
        viewer.Library.m_SkyboxController = Obj("SkyboxController", null, typeof(SkyboxController)).GetComponent<SkyboxController>();
        viewer.Library.m_Environments = new List<Environment> { Place("Marsh", 90, 0.2f), Place("Hill", 200, 0.3f) };
        // Ambient sound is a root object of its own, outside the panel.
        GameObject audio = Obj("AudioController", null, typeof(AudioSource), typeof(AudioController));
        // With loop set, the source keeps playing when its clip runs out instead of stopping.
        audio.GetComponent<AudioSource>().loop = true;

        GameObject panel = Animate(Obj("Interface", null, typeof(Animator), typeof(AudioSource), typeof(Interface)));
        panel.GetComponent<AudioSource>().clip = new AudioClip("Click", 0.25f);
        Interface i = viewer.Interface = panel.GetComponent<Interface>();
        i.m_PhotoLibrary = viewer.Library;
        i.audioController = audio;
        // Listeners run in the order added: the skybox changes before the ambient sound.
        i.OnNewEnvironment.AddListener(viewer.Library.m_SkyboxController.NewEnvironment);
        i.OnNewEnvironment.AddListener(audio.GetComponent<AudioController>().NewEnvironment);
        // One icon per environment, in the same order, made under the panel so that Screen's child
        // searches reach them; each starts in its Hide state.
        i.m_Icons = viewer.Library.m_Environments
            .Select(e => Animate(Obj(e.SceneObjects.name + " Icon", panel, typeof(Animator), typeof(Image), typeof(SceneIcon))).GetComponent<SceneIcon>())
            .ToList();

        // The bagua sits at the root, so it is not among the panel's children.
        i.baguaController = Obj("Bagua", null, typeof(AudioSource), typeof(Animator));
        i.baguaController.GetComponent<AudioSource>().clip = new AudioClip("Trigram Click", 0.25f);
        Animator bagua = i.baguaController.GetComponent<Animator>();
        bagua.Play("Kan_Pos");
        foreach (string trigram in Trigrams)
        {
            // Each trigram trigger leads to the state "<name>_Pos" with a one-second clip, so
            // normalizedTime reaches 1 after 64 frames.
            bagua.AddTrigger(trigram, trigram + "_Pos", 1f);
            // Obj has already given each button renderer its own material, so this colour changes
            // one button only; Screen counts an alpha of exactly 1 as highlighted, which here is
            // only Kan.
            Obj(trigram + "Bt", i.baguaController, typeof(Renderer)).GetComponent<Renderer>().sharedMaterial.color =
                new Color(0.6f, 1f, 1f, trigram == "Kan" ? 1f : 0.6f);
        }

        // Every name must be a public field of Interface and the names are split on single spaces.
        // These texts sit under the panel, so Screen prints each of them by object name.
        viewer.Wire(panel, "OriTime gps weatherState temperature choosedTime cloudCover uvIndex atmosphericPressure humidity elevation windSpeed "
            + "soilMoisture soilTemperature TrigramInfo ElementInfo DataKind DataInfo "
            + "soilText elevationText windSpeedText pressureText humidityText soilMText cloudText UVText", typeof(Text));
        viewer.Wire(panel, "timeSlide", typeof(Slider));
        // Slider values run 0 to 23, one per hour of the day.
        i.timeSlide.maxValue = 23;
        // The renderer gets a material named after its field, which Screen prints next to each
        // playing system under "rising/falling".
        viewer.Wire(panel, "STaddSub STyinYang EladdSub ElyinYang WSaddSub WSyinYang APaddSub APyinYang "
            + "HuaddSub HuyinYang SMaddSub SMyinYang CCaddSub CCyinYang UVaddSub UVyinYang", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        // LineGraphManager finds the LineRenderer on its own object, so both go on the same
        // object.
        viewer.Wire(panel, "ECGGraph EEGLeftEar EEGLeftForehead EEGRightEar EEGRightForehead", typeof(LineRenderer), typeof(LineGraphManager));
        // Screen lists as widened any line renderer under the panel whose startWidth is exactly
        // 15; the graphs' renderers above are included in that search.
        viewer.Wire(panel, "P_Wood_Fire P_Fire_Earth P_Earth_Metal P_Metal_Water P_Water_Wood "
            + "D_Wood_Earth D_Fire_Metal D_Earth_Water D_Water_Fire D_Metal_Wood", typeof(LineRenderer));

        // Bare root objects: Wire stores the GameObject itself because these fields are of that
        // type.
        viewer.Wire(null, "sunObject centerObject bigBall atmosphericPressureEffect elevationEffect");
        i.bigBall.SetActive(false);
        // The orbiter's center below; it lies 2 units ahead of the camera.
        i.centerObject.transform.position = new Vector3(0, 0, 2);
        viewer.Wire(null, "soilMoistureEffect soilTemperatureEffect cloudCoverEffect UVEffect", typeof(Renderer));
        viewer.Wire(null, "humidityEffect trigramParticle", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        // maxRotationSpeed starts at 0, so the wind effect does not turn until a script sets it.
        viewer.Wire(null, "windEffect", typeof(FractalNew));
        viewer.Wire(null, "triggerLaser", typeof(AudioSource));
        i.triggerLaser.GetComponent<AudioSource>().clip = new AudioClip("Laser", 1f);
        viewer.Wire(null, "QianGuaInteraction", typeof(ParticleSystem));
        // Not set through Wire, because the field is an array; all eight start active, and Screen
        // lists those still active.
        i.transitionEffect = Trigrams.Select(t => Obj(t + " Transition", null)).ToArray();

        i.add_m = new Material("Add");
        i.sub_m = new Material("Sub");
        i.laoYang_m = new Material("LaoYang");
        i.laoYin_m = new Material("LaoYin");
        // Result and particle material k are named after Trigrams[k].
        i.allTrigramResults = Trigrams.Select(t => new Material(t + " Result")).ToArray();
        i.trigramMats = Trigrams.Select(t => new Material(t + " Particle")).ToArray();
        i.explosionMat = new Material("Explosion");
        i.trigramTrail_M = new Material("Trail");

        viewer.Orbiter = Obj("Orbiter", null, typeof(AroundCenter)).transform;
        viewer.Orbiter.position = new Vector3(5, 0, 0);
        viewer.Orbiter.GetComponent<AroundCenter>().center = i.centerObject.transform;
        viewer.Foot = Obj("Foot", null, typeof(FootFollowCamera)).transform;
        viewer.Foot.GetComponent<FootFollowCamera>().eyeDirection = viewer.Camera.gameObject;

        // One frame runs now, so the first Screen already shows what the scripts did on their
        // first frame.
        PlayerLoop.Frame();
        return viewer;
    }

    // A place: its block (a height map of six greys) and landscape, its placeholder art and sound
    // and its two data files.
    static Environment Place(string name, int rotation, float grey)
    {
        // Screen takes the first environment whose scene root is itself active as the one shown.
        GameObject scene = Obj(name, null);
        Obj(name + " Landscape", scene);
        GameObject prefabs = Obj(name + " Prefabs", null);
        // The cube used as the block template lives under an inactive root, so its
        // activeInHierarchy is false and GameObject.Find does not return it.
        prefabs.SetActive(false);
        var grid = Obj(name + " Block", scene, typeof(TerrainGrid)).GetComponent<TerrainGrid>();
        grid.obj = Obj(name + " Cube", prefabs, typeof(Renderer));
        grid.layerHeights = 10;
        grid.heightmap = new Texture2D(3, 2);
        // Pixel p goes to x = p % 3, y = p / 3 with grey + 0.1p; for Marsh (grey 0.2), p = 4 lands
        // at (1, 1) with 0.6, and the six greys run 0.2 to 0.7.
        for (int p = 0; p < 6; p++)
            grid.heightmap.SetPixel(p % 3, p / 3, new Color(grey + p * 0.1f, grey + p * 0.1f, grey + p * 0.1f));

        // The file names are appended without a separator, so Marsh reads
        // Data/MarshNormalData.json and Data/MarshTidmarshData.json beside the program;
        // File.ReadAllText throws if either is absent, which stops Load.
        string data = Path.Combine(AppContext.BaseDirectory, "Data", name);
        return new Environment
        {
            m_WorldRotation = rotation,
            m_Background = new Texture(name + " Photo"),
            Ori_Background = new Texture(name + " Original Photo"),
            SceneObjects = scene,
            m_Thumbnail = new Sprite(name + " Thumbnail"),
            m_AmbientNoise = new AudioClip(name + " Ambience", 60f),
            HeartbeatsAudio = new AudioClip(name + " Heartbeats", 60f),
            NormalData = new TextAsset(File.ReadAllText(data + "NormalData.json")),
            TidmarshData = new TextAsset(File.ReadAllText(data + "TidmarshData.json")),
        };
    }

    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        // Every object gets a Transform first, then the listed components in order.
        var go = new GameObject(name, components);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        // A new object has no children yet, so only its own renderers get a fresh material;
        // because none is shared, changing one object's colour or properties leaves the others
        // alone.
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
            renderer.sharedMaterial = new Material(name);
        return go;
    }

    // An Animator whose Show and Hide triggers lead to states of those names, starting hidden.
    static GameObject Animate(GameObject go)
    {
        // Each object starts in Hide; Show and Hide triggers move it between the two states, with
        // half-second clips.
        Animator animator = go.GetComponent<Animator>();
        animator.Play("Hide");
        animator.AddTrigger("Show", "Show", 0.5f);
        animator.AddTrigger("Hide", "Hide", 0.5f);
        return go;
    }

    // Sets each named field of the interface, as its Inspector would, to a new object under parent
    // holding these components.
    void Wire(GameObject parent, string fields, params Type[] components)
    {
        foreach (string field in fields.Split(' '))
        {
            // Public instance fields only.
            var info = typeof(Interface).GetField(field);
            GameObject go = Obj(field, parent, components);
            // A GameObject field receives the object; any other field receives its first component
            // assignable to the field's type, for example the Slider for timeSlide, or null when
            // none is.
            info.SetValue(Interface, info.FieldType == typeof(GameObject) ? go : go.GetComponent(info.FieldType));
        }
    }

    /// <summary>Runs one typed command and a frame; false, changing nothing, when it is not one.</summary>
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number = 0;
        // Blank lines, lines of three or more words, and second words that are not numbers are
        // rejected before any event is raised or frame played.
        if (words.Length == 0 || words.Length > 2
            || (words.Length == 2 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)))
            return false;
        // Two-word lines match as "<word> N", so "head 90" selects "head N" while "touch-start 5"
        // falls to default.
        switch (words.Length == 2 ? words[0] + " N" : words[0])
        {
            case "touch-start": OculusInput.OnTouchStart.Invoke(); break;
            case "touch-end": OculusInput.OnTouchEnd.Invoke(); break;
            case "pad-left": OculusInput.OnTouchpadLeftUp.Invoke(); break;
            case "pad-right": OculusInput.OnTouchpadRightUp.Invoke(); break;
            case "button-two": OculusInput.OnButtonTwoDown.Invoke(); break;
            case "pad-up": OculusInput.OnButtonPadUp.Invoke(); break;
            // These two are plain delegates, null until something subscribes, hence the
            // null-conditional calls.
            case "trigger-down": OculusInput.OnButtonTriggerDown?.Invoke(); break;
            case "trigger-up": OculusInput.OnButtonTriggerUp?.Invoke(); break;
            // Sets an absolute yaw with no pitch or roll; it replaces the previous turn instead of
            // adding to it.
            case "head N": Camera.transform.rotation = Quaternion.Euler(0, number, 0); break;
            case "wait N":
                // Plays round(seconds × 64) frames: "wait 1" gives 64, "wait 0.01" gives 1, and
                // "wait 0.007" or a negative number gives none.
                for (int frame = 0; frame < Math.Round(number / Time.deltaTime); frame++)
                    PlayerLoop.Frame();
                // Returns here so no extra frame follows the wait.
                return true;
            default: return false;
        }
        // Every other command is followed by exactly one frame.
        PlayerLoop.Frame();
        return true;
    }

    /// <summary>What the headset would show, a labelled line each.</summary>
    public string Screen()
    {
        var screen = new StringBuilder("\n");
        void Line(string label, object value) => screen.Append(label).Append(": ").Append(value).Append('\n');
        Interface i = Interface;
        Line("hour", i.timeSlide.value);
        // Texts are visited depth first in the order they were added; line breaks inside a text
        // are printed as " / ".
        foreach (Text text in i.gameObject.GetComponentsInChildren<Text>())
            Line(text.gameObject.name, text.text?.Replace("\n", " / "));
        // Null when no scene root is active, which prints an empty "shown" and "none" for blocks.
        Environment shown = Library.m_Environments.FirstOrDefault(e => e.SceneObjects.activeSelf);
        Line("shown", shown?.SceneObjects.name);
        Line("panel", State(i.gameObject) + " at " + i.transform.position);
        Line("icons", string.Join(", ", i.m_Icons.Select(c => $"{c.gameObject.name} {State(c.gameObject)} {c.GetComponent<Image>().sprite?.name}")));
        Material sky = RenderSettings.skybox;
        // A property that was never set reads 0 from the material.
        Line("skybox", $"{sky.mainTexture?.name}, _Rotation {sky.GetFloat("_Rotation")}, _Exposure {sky.GetFloat("_Exposure")}");
        AudioSource ambient = i.audioController.GetComponent<AudioSource>();
        Line("ambient", $"{ambient.clip?.name}, volume {ambient.volume}, {(ambient.isPlaying ? "playing" : "stopped")}");
        // A button counts only when its alpha is exactly 1.
        Line("bagua", State(i.baguaController) + ", highlighted "
            + string.Join(", ", Trigrams.Where(t => GameObject.Find(t + "Bt").GetComponent<Renderer>().sharedMaterial.color.a == 1f)));
        Line("widened", string.Join(", ", i.gameObject.GetComponentsInChildren<LineRenderer>().Where(l => l.startWidth == 15f).Select(l => l.gameObject.name)));
        Line("trigram particle", $"{Shown(i.trigramParticle)}, {Material(i.trigramParticle).name}");
        // Reads as all zeros until a script sets it.
        Line("trail _MainColor", i.trigramTrail_M.GetVector("_MainColor"));
        Line("transition", string.Join(", ", i.transitionEffect.Where(t => t.activeSelf).Select(t => t.name)));
        Line("Qian particle", i.QianGuaInteraction.GetComponent<ParticleSystem>().isPlaying ? "playing" : "stopped");
        Line("sun", Shown(i.sunObject) + " at " + i.sunObject.transform.position);
        Line("big ball", Shown(i.bigBall));
        Line("laser", Shown(i.triggerLaser));
        Line("pressure effect y scale", i.atmosphericPressureEffect.transform.localScale.y);
        Line("soil moisture _edgeSize", Material(i.soilMoistureEffect).GetFloat("_edgeSize"));
        Line("elevation effect y", i.elevationEffect.transform.localPosition.y);
        Line("soil temperature _MainColor", Material(i.soilTemperatureEffect).GetColor("_MainColor"));
        FractalNew fractal = i.windEffect.GetComponent<FractalNew>();
        Line("fractal", $"{fractal.maxRotationSpeed} degrees/s, yaw {fractal.transform.localEulerAngles.y:F1}");
        Line("humidity _Color", Material(i.humidityEffect).GetColor("_Color"));
        Line("cloud", $"_EScale {Material(i.cloudCoverEffect).GetFloat("_EScale")}, _EAmount {Material(i.cloudCoverEffect).GetFloat("_EAmount")}");
        Line("UV _EScale", Material(i.UVEffect).GetFloat("_EScale"));
        // Playing particle systems under the panel, each with its renderer's material name.
        Line("rising/falling", string.Join(", ", i.gameObject.GetComponentsInChildren<ParticleSystem>()
            .Where(p => p.isPlaying).Select(p => p.gameObject.name + " " + Material(p.gameObject).name)));
        foreach (LineGraphManager graph in i.gameObject.GetComponentsInChildren<LineGraphManager>())
        {
            LineRenderer points = graph.GetComponent<LineRenderer>();
            // A graph has no points until its SetupLineGraph runs.
            Line(graph.gameObject.name, points.positionCount == 0 ? "no points"
                : $"{points.positionCount} points, {points.GetPosition(0)} .. {points.GetPosition(points.positionCount - 1)}");
        }
        // Blocks come from the first TerrainGrid under the shown scene; [^1] below is the last
        // entry.
        GameObject[] blocks = shown?.SceneObjects.GetComponentsInChildren<TerrainGrid>()[0].objList;
        Line("blocks", blocks == null ? "none" : $"{blocks.Length}, first {Block(blocks[0])}, last {Block(blocks[^1])}");
        Line("orbiter", Orbiter.position);
        Line("foot yaw", Foot.rotation.eulerAngles.y);
        return screen.ToString();
    }

    /// <summary>
    /// Needs an Animator on the object; returns the name of its current state.
    /// </summary>
    static string State(GameObject go) => go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).stateName;
    static string Shown(GameObject go) => go.activeSelf ? "shown" : "hidden";
    static Material Material(GameObject go) => go.GetComponent<Renderer>().sharedMaterial;
    /// <summary>
    /// World position and the block's material colour.
    /// </summary>
    static string Block(GameObject block) => $"{block.transform.position} {Material(block).color}";
}
