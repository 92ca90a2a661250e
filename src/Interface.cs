/*
 * Runs a VR viewer that steps through the environments in m_PhotoLibrary, shows the active one's
 * scene objects, and displays its weather, soil and ECG/EEG data for a chosen hour. Controller
 * events subscribed in Awake drive scene switching, the panel's show and hide, hour stepping, the
 * bagua rotation in ChangeDiagram, and the laser toggles. Select starts each scene: it parses the
 * scene's two JSON texts and flows through showSceneInfoFirst into ChangeDataResult. The parsed
 * data, currentSlideValue (the hour, used as an index into every hourly list) and tempTrigramIndex
 * are the shared state each refresh reads. ChangeDataResult turns the hour's values into eight
 * derived results, drives the effect objects and change particles with them, and rebuilds the
 * trigram panel through setUpCurrentTrigram.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Expects an Animator and an AudioSource on the same GameObject. Awake caches the Animator for the
/// Show and Hide triggers, and the hour stepping methods play the AudioSource as a click.
/// </summary>
public class Interface : MonoBehaviour
{
	//Basic Data
	public PhotoLibrary m_PhotoLibrary;

	//Bagua 's controller, which implement the animation of rotating to bagua face.
	public GameObject baguaController;

	/// <summary>
	/// Cached in Awake from baguaController. ChangeDiagram reads its layer-0 state name and
	/// normalizedTime to pick the next trigram, then sets the trigger named after that trigram.
	/// </summary>
	private Animator baguaControllerAnimator;

	/// <summary>
	/// UnityEvent&lt;Environment&gt; is generic, so this concrete serializable subclass lets the
	/// inspector store listeners for it. Select invokes it with the environment that has just
	/// become current.
	/// </summary>
	[System.Serializable]
	public class NewEnvironment : UnityEvent<Environment> {} 
	public NewEnvironment OnNewEnvironment = new NewEnvironment();

	/// <summary>
	/// ChangeDiagram sets this to allTrigramResults at the newly chosen trigram index.
	/// </summary>
	public Material currentResult;
	/// <summary>
	/// Indexed by trigram index 0 to 7, the same numbering as setUpCurrentTrigram's switch: 0 Kan,
	/// 1 Qian, 2 Dui, 3 Kun, 4 Li, 5 Xun, 6 Zhen, 7 Gen.
	/// </summary>
	public Material[] allTrigramResults = new Material[8];

	//The audio controller in the scene in order to changing the environment sound
	public GameObject audioController;
	//The particle effect that is played when the Qian trigram is selected
	public GameObject QianGuaInteraction;

	//distance of the interface in front of the camera
	public float m_Distance = 3;

	/// <summary>
	/// Must hold at least one icon per entry in m_PhotoLibrary.m_Environments. FillIcons and Select
	/// index it with environment indices, and a shorter list throws ArgumentOutOfRangeException.
	/// </summary>
	public List<SceneIcon> m_Icons;
	
	//The current exposure of the skybox
	public float currentExposure = 1.0f;

	/// <summary>
	/// Null until the first Select, which is why Select checks it before calling Deselect.
	/// </summary>
	SceneIcon m_SelectedIcon;
	
	Camera m_Camera;
	Animator m_Animator;
	/// <summary>
	/// Index of the current environment in m_PhotoLibrary.m_Environments and of its icon in
	/// m_Icons. Next and Previous keep it in range by wrapping. Its inspector value is the scene
	/// that Start selects first.
	/// </summary>
	public int m_Index;

	//the data structure to store the Json String(only for SE Data)
	JsonForSEData jsonForSEData;

	//the layout of the data information on canvas UI
	public GameObject OriTime;
	/// <summary>
	/// showSceneInfoFirst writes these panels, and ChangeDataResult also rewrites weatherState and
	/// temperature for the current hour.
	/// </summary>
	public GameObject gps;
	public GameObject weatherState;
	public GameObject temperature;

	/// <summary>
	/// choosedTime shows the hour as "H:00". ChangeDataResult rewrites the value panels below and
	/// copies their text into the matching Eight Data Display labels.
	/// </summary>
	public GameObject choosedTime;
	public GameObject cloudCover;
	public GameObject uvIndex;
	public GameObject atmosphericPressure;
	public GameObject humidity;
	public GameObject elevation;
	public GameObject windSpeed;

	//the data structure to store the Json String(only for TD Data)
	JsonForTDData jsonForTDData;

	/// <summary>
	/// These read from jsonForTDData.DataForDay, indexed by the same hour as the weather data.
	/// </summary>
	public GameObject soilMoisture;
	public GameObject soilTemperature;

	//The list that stores the detailed  data from the json string object
	List<float> ecgList;
	/// <summary>
	/// Each graph object needs a LineGraphManager, and setUpLineGraph hands it one of the lists
	/// every frame.
	/// </summary>
	public GameObject ECGGraph;
	public GameObject EEGLeftEar;
	public GameObject EEGLeftForehead;
	public GameObject EEGRightEar;
	public GameObject EEGRightForehead;

	/// <summary>
	/// Point at the lists inside jsonForSEData.EEGRaw and are reassigned per scene in
	/// showSceneInfoFirst. ChangeDataResult reads leftForehead and ecgList at the hour index, so
	/// each list needs more entries than the highest hour reached.
	/// </summary>
	List<float> leftEar;
	List<float> leftForehead;
	List<float> rightForehead;
	List<float> rightEar;

	//The layout that indicate the relationship between the Eight trigrams and the five elements
	public GameObject TrigramInfo;
	/// <summary>
	/// TrigramInfo, ElementInfo, DataKind and DataInfo are the four text lines that
	/// setUpCurrentTrigram rewrites for the selected trigram.
	/// </summary>
	public GameObject ElementInfo;
	public GameObject DataKind;
	public GameObject DataInfo;

	//the initial value for the current trigram
	private int tempTrigramIndex;

	/// <summary>
	/// bigBall and triggerLaser are shown only while the right trigger is held (showLaser and
	/// hideLaser), and Start hides the laser at launch.
	/// </summary>
	public GameObject bigBall;
	public GameObject triggerLaser;
	/// <summary>
	/// Its minValue and maxValue bound the hours that IncreaseDayTime and DecreaseDayTime can
	/// reach. maxValue must therefore stay within the last index of AllWeatherInfo, DataForDay,
	/// ecgList and leftForehead.
	/// </summary>
	public Slider timeSlide;
	/// <summary>
	/// The current hour, parsed from the photo's original time for each scene and stepped by one.
	/// It is the shared index into the hourly data and the input to PlaceSun and
	/// ChangeBackgroundExposure.
	/// </summary>
	private int currentSlideValue;
	
	/// <summary>
	/// PlaceSun repositions sunObject on each refresh by rotating it around centerObject's
	/// position.
	/// </summary>
	[Header("Sun")]
	public GameObject sunObject;
	public GameObject centerObject;
	
	/// <summary>
	/// Each effect object receives one derived result from ChangeDataResult. How that method drives
	/// an object decides the component it must carry: a Renderer, FractalNew or
	/// ParticleSystemRenderer.
	/// </summary>
	[Header("Trigram Effects")]
	public GameObject atmosphericPressureEffect;
	public GameObject soilMoistureEffect;
	public GameObject elevationEffect;
	public GameObject soilTemperatureEffect;
	public GameObject windEffect;
	public GameObject humidityEffect;
	public GameObject cloudCoverEffect;
	public GameObject UVEffect;
	
	/// <summary>
	/// Each metric has three parts. A label shows the raw value plus the derived result. An addSub
	/// particle system reacts when the raw value changes between refreshes, and a yinYang system
	/// reacts when the derived result changes.
	/// </summary>
	[Header("Eight Data Display")]
	public Text soilText;
	public ParticleSystem STaddSub;
	public ParticleSystem STyinYang;
	public Text elevationText;
	public ParticleSystem EladdSub;
	public ParticleSystem ElyinYang;
	public Text windSpeedText;
	public ParticleSystem WSaddSub;
	public ParticleSystem WSyinYang;
	public Text pressureText;
	public ParticleSystem APaddSub;
	public ParticleSystem APyinYang;
	public Text humidityText;
	public ParticleSystem HuaddSub;
	public ParticleSystem HuyinYang;
	public Text soilMText;
	public ParticleSystem SMaddSub;
	public ParticleSystem SMyinYang;
	public Text cloudText;
	public ParticleSystem CCaddSub;
	public ParticleSystem CCyinYang;
	public Text UVText;
	public ParticleSystem UVaddSub;
	public ParticleSystem UVyinYang;
	
	/// <summary>
	/// showAddOrSubParticle gives an addSub system add_m or sub_m when the raw value rose or fell.
	/// It gives a yinYang system laoYang_m or laoYin_m when the derived result rose or fell.
	/// </summary>
	public Material add_m;//sth more
	public Material sub_m;//sth lower
	public Material laoYang_m;//more loud than before
	public Material laoYin_m;//quiet than before
	
	//data record previously for data change.
	private float preSToriData = 0.0f;
	/// <summary>
	/// Each metric keeps pre/current pairs for the raw value (ori) and the derived result (bagua).
	/// ChangeDataResult fills current, showAddOrSubParticle compares, then current is copied into
	/// pre. These are never reset on a scene change, so the first refresh compares against 0 and a
	/// new scene's first refresh compares against the previous scene's last values.
	/// </summary>
	private float currentSToriData = 0.0f;
	
	private float preSTbaguaData = 0.0f;
	private float currentSTbaguaData = 0.0f;
	
	private float preEloriData = 0.0f;
	private float currentEloriData = 0.0f;
	
	private float preElbaguaData = 0.0f;
	private float currentElbaguaData = 0.0f;
	
	private float preWSoriData = 0.0f;
	private float currentWSoriData = 0.0f;
	
	private float preWSbaguaData = 0.0f;
	private float currentWSbaguaData = 0.0f;
	
	private float preAPoriData = 0.0f;
	private float currentAPoriData = 0.0f;
	
	private float preAPbaguaData = 0.0f;
	private float currentAPbaguaData = 0.0f;
	
	private float preHuoriData = 0.0f;
	private float currentHuoriData = 0.0f;
	
	private float preHubaguaData = 0.0f;
	private float currentHubaguaData = 0.0f;
	
	private float preSMoriData = 0.0f;
	private float currentSMoriData = 0.0f;
	
	private float preSMbaguaData = 0.0f;
	private float currentSMbaguaData = 0.0f;
	
	private float preCCoriData = 0.0f;
	private float currentCCoriData = 0.0f;
	
	private float preCCbaguaData = 0.0f;
	private float currentCCbaguaData = 0.0f;
	
	private float preUVoriData = 0.0f;
	private float currentUVoriData = 0.0f;
	
	private float preUVbaguaData = 0.0f;
	private float currentUVbaguaData = 0.0f;
	
	/// <summary>
	/// Ten LineRenderer objects: five P_ lines and five D_ lines between element names.
	/// resetProduceAndDestroy thins all of them, and setUpCurrentTrigram widens the one P_ and one
	/// D_ line that end at the selected trigram's element.
	/// </summary>
	[Header("Produce & Destroy")]
	//Set Up the Data
	public GameObject P_Wood_Fire;
	public GameObject P_Fire_Earth;
	public GameObject P_Earth_Metal;
	public GameObject P_Metal_Water;
	public GameObject P_Water_Wood;
	
	public GameObject D_Wood_Earth;
	public GameObject D_Fire_Metal;
	public GameObject D_Earth_Water;
	public GameObject D_Water_Fire;
	public GameObject D_Metal_Wood;
	/// <summary>
	/// Each derived result in ChangeDataResult is multiplied by its factor here. At the default 1.0
	/// the result is the plain sum of its terms, and 0 pins that effect's input to zero.
	/// </summary>
	public float APAdjustment = 1.0f;
	public float SMAdjustment = 1.0f;
	public float EAdjustment = 1.0f;
	public float STAdjustment = 1.0f;
	public float WAdjustment = 1.0f;
	public float HAdjustment = 1.0f;
	public float CCAdjustment = 1.0f;
	public float UVAdjustment = 1.0f;
	
	/// <summary>
	/// trigramMats and transitionEffect need all 8 slots filled, indexed by trigram index.
	/// changeTrigramParticleEffect picks the material from trigramMats, and setUpCurrentTrigram
	/// enables one transitionEffect entry.
	/// </summary>
	[Header("Trigram Material")]
	public Material currentTrigramParticle;
	public Material explosionMat;
	public Material[] trigramMats = new Material[8];
	public GameObject trigramParticle;
	public GameObject[] transitionEffect = new GameObject[8];
	public Material trigramTrail_M;

	#region Private properties
	/// <summary>
	/// Touch, pad and button-two events use AddListener, while the trigger pair uses +=. OnDestroy
	/// must undo each one the same way, with RemoveListener or -=.
	/// </summary>
	private void Awake()
	{
		OculusInput.OnTouchStart.AddListener(Show);//watching the trigger left button hit!
		OculusInput.OnTouchEnd.AddListener(Hide); //watching the trigger left button hit up!

		OculusInput.OnTouchpadLeftUp.AddListener(DecreaseDayTime);//watching the left touch pad down, One Click!
		OculusInput.OnTouchpadRightUp.AddListener(IncreaseDayTime);//watching the right touch pad down, One Click!
		OculusInput.OnButtonTwoDown.AddListener(Next);//switch to the next scene, One Click!
		OculusInput.OnButtonPadUp.AddListener(ChangeDiagram);//rotate the bagua diagram, One Click!
		
		//show and hide the lasers between the left and right hand
   		OculusInput.OnButtonTriggerDown += showLaser;//watching the trigger right button hit, One Click!
   		OculusInput.OnButtonTriggerUp += hideLaser; //watching the trigger right button hit up, One Click!

		// Camera.main is looked up once here. AlignWithCamera keeps using this camera even if the
		// main camera changes later.
		m_Camera = Camera.main;
		m_Animator = GetComponent<Animator>();
		
		// Needs m_PhotoLibrary assigned in the inspector. Thumbnails are applied once, at startup.
		FillIcons(m_PhotoLibrary.m_Environments);
		baguaControllerAnimator = baguaController.GetComponent<Animator>();

	}

	//initial state for the QianGuaInteraction game Object
	void Start(){
		// Start runs after every Awake, so the library, icons and animators are ready. Stopping
		// the Qian particles and hiding the laser sets a neutral state before Select loads the
		// first scene and refreshes every panel.
		QianGuaInteraction.GetComponent<ParticleSystem> ().Stop ();
		triggerLaser.SetActive (false);
		Select ();
	}

	/// <summary>
	/// OculusInput's events are reached through the type, so they outlive this object. Each
	/// subscription from Awake is removed here so a later press does not reach a destroyed
	/// component.
	/// </summary>
	void OnDestroy()
	{
        OculusInput.OnTouchStart.RemoveListener(Show);
        OculusInput.OnTouchEnd.RemoveListener(Hide);

		OculusInput.OnTouchpadLeftUp.RemoveListener(DecreaseDayTime);
        OculusInput.OnTouchpadRightUp.RemoveListener(IncreaseDayTime);
		OculusInput.OnButtonTwoDown.RemoveListener(Next);
		OculusInput.OnButtonPadUp.RemoveListener(ChangeDiagram);
        OculusInput.OnButtonTriggerDown -= showLaser;
   		OculusInput.OnButtonTriggerUp -= hideLaser; 
	}

	//switch to the next scene.
	void Next() 
	{
		// Wraps to 0 after the last environment. For example, with 3 environments the index goes
		// 0, 1, 2, 0.
		m_Index += 1;
		if(m_Index==m_PhotoLibrary.m_Environments.Count)
		{
			m_Index = 0;
		}
		Select();
	}

	//switch to the previous scene.
	void Previous()
	{
		// Wraps from the first environment to the last. For example, with 3 environments 0 becomes
		// 2.
		m_Index -= 1;

		if(m_Index==-1)
		{
			m_Index = m_PhotoLibrary.m_Environments.Count-1;
		}
		Select();
	}

	/// <summary>
	/// Order matters. The icon highlight and OnNewEnvironment come first, then the scene objects,
	/// then txtToJsonObj, which parses the new data and refreshes every panel and effect for the
	/// scene's original hour.
	/// </summary>
	void Select()
	{
		if(m_SelectedIcon)
		{
			m_SelectedIcon.Deselect();
		}
		m_SelectedIcon = m_Icons[m_Index];
		m_SelectedIcon.Select();

		// Listeners get the new Environment before its JSON is parsed, so this component's panels
		// still show the previous scene's data when they run.
		OnNewEnvironment.Invoke(m_PhotoLibrary.m_Environments[m_Index]);

		//show the block, show the landscape, and set up all the data structures
		showScene3dObjects (m_Index);
		txtToJsonObj (m_Index);
	}

	//controlling the function of showing the corresponding block and landscape.
	void showScene3dObjects(int index){

		//Hide all the scene block and landscape first
		for (int i = 0; i < m_PhotoLibrary.m_Environments.Count; ++i) {
			// Every environment's SceneObjects is turned off first, so only the requested one is
			// active afterwards, whichever was shown before.
			m_PhotoLibrary.m_Environments[i].SceneObjects.SetActive(false);
		}

		//Fetch the corresponding block and landscape with the corresponding index
		m_PhotoLibrary.m_Environments [index].SceneObjects.SetActive (true);
	}
	
	/// <summary>
	/// Aligns first so the panel sits in front of the current view when the Show animation starts.
	/// </summary>
	void Show()
	{
		AlignWithCamera();
		m_Animator.SetTrigger("Show");
	}

	void Hide()
	{
		m_Animator.SetTrigger("Hide");
	}

	/// <summary>
	/// Rebuilds the sun's pose from a fixed start on each call instead of rotating step by step, so
	/// repeated hour changes never add up.
	/// </summary>
	void PlaceSun(int timeValue){

		//Sun following the path
		sunObject.transform.position = new Vector3(0f, 500f, 0f);
		sunObject.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		// Turns 15 degrees per hour about centerObject. Hour 12 gives 0 degrees and leaves the
		// reset position unchanged, hour 6 gives 90 and hour 18 gives -90, so 24 hours span a full
		// 360 degrees.
		sunObject.transform.RotateAround(centerObject.GetComponent<Transform>().position, Vector3.back, 180 - timeValue * 15);

		//Sun only appears at daytime, from 7 to 17 o'clock
		if (timeValue < 7 | timeValue > 17){
			sunObject.SetActive (false);
		} else {
			sunObject.SetActive (true);
		}

	}


	/// <summary>
	/// Advances the bagua one step around a fixed ring: Kan, Qian, Dui, Kun, Li, Xun, Zhen, Gen,
	/// then back to Kan. A branch fires only when layer 0 is in the previous pose state and that
	/// pose has finished. A press during an animation, or in any other state, only plays the sound
	/// and hides trigramParticle, which stays hidden until setUpCurrentTrigram runs again.
	/// </summary>
	void ChangeDiagram() {

		//Play the trigram sound
		baguaController.GetComponent<AudioSource>().Play();

		//different sound receive different trigger selcted from the bagua diagram
		AudioClip tempClip = null;

		//Hide the trigram particle & Slowly Show the Trigram Effect with a delay
		trigramParticle.SetActive (false);

		//Wait until Kan_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Kan_Pos"))
		{
			// normalizedTime is completed loops plus the fraction of the current one, so a value
			// of 1 or more means the pose clip has played through at least once.
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				//white
				ChangeButtonAlpha("QianBt");
				// Every branch repeats the same steps in this order: highlight the button, record
				// the index, rebuild the panel, fire the animation trigger, set the audio clip,
				// then return so the press ends after one step.
				tempTrigramIndex = 1;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Qian");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;

				//Play The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Play();
				return;
			}
		}

		//The first two trigrams
		//White to White
		//Wait until Qian_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Qian_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("DuiBt");
				tempTrigramIndex = 2;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Dui");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}

		//White to Blue
		//Wait until Dui_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Dui_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("KunBt");
				tempTrigramIndex = 3;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Kun");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}


		//Last two trigrams
		//Blue to Red
		//Wait until Kun_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Kun_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("LiBt");
				tempTrigramIndex = 4;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Li");
				// Li is the only step that switches to the environment's HeartbeatsAudio and calls
				// Play. Xun also calls Play, while the other steps only assign m_AmbientNoise.
				tempClip = m_PhotoLibrary.m_Environments[m_Index].HeartbeatsAudio;
				audioController.GetComponent<AudioSource>().clip = tempClip;
				//start the 1st loop 
				audioController.GetComponent<AudioSource>().Play();

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}

		//Red to Green
		//Wait until Li_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Li_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("XunBt");
				tempTrigramIndex = 5;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Xun");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;
				audioController.GetComponent<AudioSource>().Play();

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}

		//Green to Violet
		//Wait until Xun_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Xun_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("ZhenBt");
				tempTrigramIndex = 6;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Zhen");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}

		//Violet to Cyan
		//Wait until Zhen_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Zhen_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("GenBt");
				tempTrigramIndex = 7;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Gen");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}

		//Cyan back to the start
		//Wait until Gen_Pos has finished
		if (baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Gen_Pos"))
		{
			if(baguaControllerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				ChangeButtonAlpha("KanBt");
				// Index 0 closes the ring, so the next finished press after Gen returns to Kan.
				tempTrigramIndex = 0;
				currentResult = allTrigramResults [tempTrigramIndex];
				setUpCurrentTrigram (tempTrigramIndex);
				baguaControllerAnimator.SetTrigger("Kan");
				tempClip = m_PhotoLibrary.m_Environments[m_Index].m_AmbientNoise;
				audioController.GetComponent<AudioSource>().clip = tempClip;

				//Stop The Particle
				QianGuaInteraction.GetComponent<ParticleSystem>().Stop();
				return;
			}
		}
	}

	/// <summary>
	/// Parenting to the camera, setting the local pose, then unparenting puts the panel m_Distance
	/// units along the camera's forward axis, facing the same way. SetParent keeps the world
	/// position by default, so the panel stays where it is when the camera moves afterwards.
	/// </summary>
	void AlignWithCamera()
	{
		//We make the screen a child of the camera, to guarantee it's in front of the camera,
		//then we clear its parent, leaving it wherever it is currently in the world.
		transform.SetParent(m_Camera.transform);
		transform.localRotation = Quaternion.identity;
		transform.localPosition = new Vector3(0,0,m_Distance);
		transform.SetParent(null);
	}
	
	/// <summary>
	/// Loops over the environments, not the icons, so any extra icons keep their existing sprite.
	/// </summary>
	void FillIcons (List<Environment> environments)
	{
		for (int i = 0; i < environments.Count; i++) 
		{
			m_Icons[i].gameObject.GetComponent<Image>().sprite = environments[i].m_Thumbnail;
		}
	}
	#endregion

	#region private method


	//Change the button's transparancy based on the different trigram it selects
	void ChangeButtonAlpha(string buttonName){

		// All buttons are faded first and then the named one is set back to alpha 1, leaving only
		// that button fully opaque. GameObject.Find searches active objects across the whole
		// scene, so the name must match an active object.
		ChangeMaterial ();

		Color tempColor = new Color (0.6f, 1.0f, 1.0f, 1.0f);

		//change the color of the button
		GameObject.Find(buttonName).GetComponent<Renderer>().material.SetColor("_Color", tempColor);


	}

	/// <summary>
	/// Applies the highlight's RGB with alpha 0.6 to every active Renderer under baguaController,
	/// including its own.
	/// </summary>
	void ChangeMaterial(){

		//fade out all  the  buttons
		Color tempColor = new Color (0.6f, 1.0f, 1.0f, 0.6f);
		Renderer[] tempRendererList = baguaController.GetComponentsInChildren<Renderer> ();
		foreach (Renderer curr in tempRendererList)
		{
			curr.material.SetColor("_Color", tempColor);
		}
	}

	void txtToJsonObj(int indexOfScene){
		//Change the Json Format String to the data structure in order to retrieve the corresponding data
		string seDataJsonString = m_PhotoLibrary.m_Environments [indexOfScene].NormalData.text;
		// JsonUtility maps JSON keys onto the fields of JsonForSEData by name. Keys that are
		// absent leave those fields at their defaults, and the parsed object replaces the previous
		// scene's.
		jsonForSEData = JsonUtility.FromJson<JsonForSEData>(seDataJsonString);

		string tdDataJsonString = m_PhotoLibrary.m_Environments [indexOfScene].TidmarshData.text;
		jsonForTDData = JsonUtility.FromJson<JsonForTDData>(tdDataJsonString);

		// Runs only after both objects are parsed, because every panel update below reads them.
		showSceneInfoFirst ();

	}

	/// <summary>
	/// Fills the header that only this method writes (original date and time, GPS), sets the hour
	/// and the hourly panels, takes the ECG/EEG lists, and ends with the full refresh in
	/// ChangeDataResult.
	/// </summary>
	void showSceneInfoFirst(){
		//Original's time value

		string[] tempArr = jsonForSEData.SEBasicInfo [0].Time.Split (':');
		// The hour is the text before the first ':', so Time "14:35" gives 14. It becomes the
		// slider position and the index into every hourly list, and a non-numeric hour makes
		// int.Parse throw FormatException.
		currentSlideValue = int.Parse(tempArr[0]);
		// Setting Slider.value raises the slider's onValueChanged listeners. The hour itself is
		// kept in currentSlideValue.
		timeSlide.value = currentSlideValue;

		choosedTime.GetComponent<Text> ().text = currentSlideValue + ":00";

		OriTime.GetComponent<Text> ().text = "Original Time: "+ jsonForSEData.SEBasicInfo [0].Date + " "+ jsonForSEData.SEBasicInfo [0].Time;
		//location
		gps.GetComponent<Text> ().text = "GPS: " + jsonForSEData.SEBasicInfo [0].GPS;
		// Hourly data is indexed by hour, so hour 14 reads AllWeatherInfo[14]. The lists must
		// therefore start at hour 0.
		weatherState.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo [currentSlideValue].summary;
		temperature.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo [currentSlideValue].temperature.ToString () + "°C";

		cloudCover.GetComponent<Text> ().text = "Cloud Cover(0~1): " + jsonForSEData.AllWeatherInfo [currentSlideValue].cloudCover.ToString();
		uvIndex.GetComponent<Text> ().text = "UV Index(0~11+): " + jsonForSEData.AllWeatherInfo [currentSlideValue].uvIndex.ToString();
		atmosphericPressure.GetComponent<Text> ().text = "Atmospheric Pressure(hPa): " + jsonForSEData.AllWeatherInfo [currentSlideValue].pressure.ToString();
		humidity.GetComponent<Text>().text = "Humidity(0~1): " + jsonForSEData.AllWeatherInfo [currentSlideValue].humidity.ToString();
		windSpeed.GetComponent<Text> ().text = "Wind Speed(m/s): " + jsonForSEData.AllWeatherInfo [currentSlideValue].windSpeed.ToString();
		elevation.GetComponent<Text> ().text = "Elevation(m): " + jsonForSEData.SEBasicInfo [0].elevation.ToString();

		soilMoisture.GetComponent<Text> ().text = "Soil Moisture(mV): " + jsonForTDData.DataForDay[currentSlideValue].soilMoisture.ToString();
		soilTemperature.GetComponent<Text>().text = "Soil Temperature(°C): " + jsonForTDData.DataForDay[currentSlideValue].soilTemperature.ToString();

		//Get the initial ECG&EEG data property. Need to showing it on the graph.
		ecgList = jsonForSEData.ECGRaw;
		leftEar = jsonForSEData.EEGRaw.leftEar;
		leftForehead = jsonForSEData.EEGRaw.leftForehead;
		rightEar = jsonForSEData.EEGRaw.rightEar;
		rightForehead = jsonForSEData.EEGRaw.rightForehead;

		//Reset the Diagram (Whichever the current trigram diagram is) with the new scene's data
		setUpCurrentTrigram (tempTrigramIndex);
		PlaceSun (currentSlideValue);
		ChangeDataResult ();

	}

	/// <summary>
	/// Called from Update, so all five graphs are reassigned and set up again every frame.
	/// </summary>
	void setUpLineGraph(){
		
		EEGLeftEar.GetComponent<LineGraphManager> ().tempList = leftEar;
		EEGLeftEar.GetComponent<LineGraphManager> ().SetupLineGraph ();
		
		EEGLeftForehead.GetComponent<LineGraphManager> ().tempList = leftForehead;
		EEGLeftForehead.GetComponent<LineGraphManager> ().SetupLineGraph ();
		
		EEGRightEar.GetComponent<LineGraphManager> ().tempList = rightEar;
		EEGRightEar.GetComponent<LineGraphManager> ().SetupLineGraph ();
	
		EEGRightForehead.GetComponent<LineGraphManager> ().tempList = rightForehead;
		EEGRightForehead.GetComponent<LineGraphManager> ().SetupLineGraph ();
		
		ECGGraph.GetComponent<LineGraphManager> ().tempList = ecgList;
		ECGGraph.GetComponent<LineGraphManager> ().SetupLineGraph ();
	}

	/// <summary>
	/// currentIndex must be 0 to 7 to match trigramMats, transitionEffect and the switch. The steps
	/// run in order: trail material and color, all transition effects off, all ten lines thinned,
	/// the two lines at this element drawn 15 wide tapering to 1, the texts, then this trigram's
	/// effects on.
	/// </summary>
	void setUpCurrentTrigram(int currentIndex)
	{
		float origWidth = 15.0f;
		float newWidth = 1.0f;

		//Choose the corresponding trigram particle effect and change the text options
		changeTrigramParticleEffect (currentIndex);

		setAllConnectionEffectOff ();

		// Trigrams that share an element widen the same pair of lines: Qian and Dui (Metal), Kun
		// and Gen (Earth), Xun and Zhen (Wood). Only their data lines differ.
		switch (currentIndex) {

		case 0:
			resetProduceAndDestroy ();

			P_Metal_Water.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Metal_Water.GetComponent<LineRenderer> ().endWidth = newWidth;

			D_Earth_Water.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Earth_Water.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Kan: Water";
			ElementInfo.GetComponent<Text>().text = "Water";

			DataKind.GetComponent<Text> ().text = "Humidity:";
			// Reads the hourly value at currentSlideValue, so the scene's JSON must already be
			// parsed when this runs.
			DataInfo.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo[currentSlideValue].humidity.ToString() + " (0~1)";

			break;

		case 1:

			resetProduceAndDestroy ();

			P_Earth_Metal.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Earth_Metal.GetComponent<LineRenderer> ().endWidth = newWidth;

			D_Fire_Metal.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Fire_Metal.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Qian: Heaven";
			ElementInfo.GetComponent<Text>().text = "Metal";

			DataKind.GetComponent<Text> ().text = "Atmospheric Pressure:";
			DataInfo.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo[currentSlideValue].pressure.ToString() + " hPa";

			break;

		case 2:

			resetProduceAndDestroy ();

			P_Earth_Metal.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Earth_Metal.GetComponent<LineRenderer> ().endWidth = newWidth;
			
			D_Fire_Metal.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Fire_Metal.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Dui: Marsh";
			ElementInfo.GetComponent<Text>().text = "Metal";

			DataKind.GetComponent<Text> ().text = "Soil Moisture:";
			DataInfo.GetComponent<Text>().text = jsonForTDData.DataForDay[currentSlideValue].soilMoisture.ToString() + " mV";

			break;

		case 3:

			resetProduceAndDestroy ();

			P_Fire_Earth.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Fire_Earth.GetComponent<LineRenderer> ().endWidth = newWidth;
			
			D_Wood_Earth.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Wood_Earth.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Kun: Earth";
			ElementInfo.GetComponent<Text>().text = "Earth";

			DataKind.GetComponent<Text> ().text = "Soil Temperature:";
			DataInfo.GetComponent<Text>().text = jsonForTDData.DataForDay[currentSlideValue].soilTemperature.ToString() + " °C";

			break;

		case 4:

			resetProduceAndDestroy ();

			P_Wood_Fire.GetComponent<LineRenderer> ().startWidth =origWidth;
			P_Wood_Fire.GetComponent<LineRenderer> ().endWidth = newWidth;
			
			D_Water_Fire.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Water_Fire.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Li: Fire";
			ElementInfo.GetComponent<Text>().text = "Fire";

			DataKind.GetComponent<Text> ().text = "UV Index:";
			DataInfo.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo[currentSlideValue].uvIndex.ToString() + " (0~11+)";

			break;

		case 5:

			resetProduceAndDestroy ();

			P_Water_Wood.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Water_Wood.GetComponent<LineRenderer> ().endWidth =  newWidth;
			
			D_Metal_Wood.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Metal_Wood.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Xun: Wind";
			ElementInfo.GetComponent<Text>().text = "Wood";

			DataKind.GetComponent<Text> ().text = "Wind Speed:";
			DataInfo.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo[currentSlideValue].windSpeed.ToString() + " m/s";

			break;

		case 6:

			resetProduceAndDestroy ();

			P_Water_Wood.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Water_Wood.GetComponent<LineRenderer> ().endWidth = newWidth;
			
			D_Metal_Wood.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Metal_Wood.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Zhen: Thunder";
			ElementInfo.GetComponent<Text>().text = "Wood";

			DataKind.GetComponent<Text> ().text = "Cloud Cover:";
			DataInfo.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo[currentSlideValue].cloudCover.ToString() + " (0~1)";

			break;

		case 7:

			resetProduceAndDestroy ();

			P_Fire_Earth.GetComponent<LineRenderer> ().startWidth = origWidth;
			P_Fire_Earth.GetComponent<LineRenderer> ().endWidth = newWidth;
			
			D_Wood_Earth.GetComponent<LineRenderer> ().startWidth = origWidth;
			D_Wood_Earth.GetComponent<LineRenderer> ().endWidth = newWidth;

			TrigramInfo.GetComponent<Text> ().text = "Gen: Mountain";
			ElementInfo.GetComponent<Text>().text = "Earth";

			DataKind.GetComponent<Text> ().text = "Elevation:";
			// Elevation comes from SEBasicInfo[0], so unlike the other trigrams this value does
			// not change with the hour.
			DataInfo.GetComponent<Text>().text = jsonForSEData.SEBasicInfo[0].elevation.ToString() + " m";

			break;
		}

		//set the current trigram effect active
		trigramParticle.SetActive(true);

		// Re-enables the particle that ChangeDiagram hid. Because setAllConnectionEffectOff ran
		// earlier in this call, this trigram's transition effect is the only one left on.
		transitionEffect [currentIndex].SetActive (true);
	}

	/// <summary>
	/// Every transitionEffect slot must be assigned, since this loop runs on every trigram setup.
	/// </summary>
	void setAllConnectionEffectOff(){
		for (int i = 0; i < transitionEffect.Length; i++) {
			transitionEffect[i].SetActive(false);
		}
	}

	/// <summary>
	/// Sets all ten lines back to a start width of 0.5 and an end width of 0.1, so only the lines
	/// widened afterwards stand out.
	/// </summary>
	void resetProduceAndDestroy(){
		float resetWidth1 = 0.5f;
		float resetWidth2 = 0.1f;

		P_Earth_Metal.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		P_Earth_Metal.GetComponent<LineRenderer> ().endWidth = resetWidth2;
		
		D_Fire_Metal.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		D_Fire_Metal.GetComponent<LineRenderer> ().endWidth = resetWidth2;


		P_Metal_Water.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		P_Metal_Water.GetComponent<LineRenderer> ().endWidth = resetWidth2;
		
		D_Earth_Water.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		D_Earth_Water.GetComponent<LineRenderer> ().endWidth = resetWidth2;


		P_Water_Wood.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		P_Water_Wood.GetComponent<LineRenderer> ().endWidth = resetWidth2;
		
		D_Metal_Wood.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		D_Metal_Wood.GetComponent<LineRenderer> ().endWidth = resetWidth2;


		P_Wood_Fire.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		P_Wood_Fire.GetComponent<LineRenderer> ().endWidth = resetWidth2;
		
		D_Water_Fire.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		D_Water_Fire.GetComponent<LineRenderer> ().endWidth =  resetWidth2;


		P_Fire_Earth.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		P_Fire_Earth.GetComponent<LineRenderer> ().endWidth = resetWidth2;
		
		D_Wood_Earth.GetComponent<LineRenderer> ().startWidth = resetWidth1;
		D_Wood_Earth.GetComponent<LineRenderer> ().endWidth = resetWidth2;

	}

	/// <summary>
	/// Steps one hour while below the slider's maxValue, plays this object's AudioSource as
	/// feedback and runs a full refresh. For example, with maxValue 23 and hour 23, a press does
	/// nothing.
	/// </summary>
	void IncreaseDayTime() {
		if (currentSlideValue < timeSlide.maxValue) {
			this.GetComponent<AudioSource> ().Play ();
			currentSlideValue++;
			timeSlide.value = currentSlideValue;
			ChangeDataResult ();
		}
	}

	/// <summary>
	/// Mirrors IncreaseDayTime. At minValue a press does nothing, plays no sound and triggers no
	/// refresh.
	/// </summary>
	void DecreaseDayTime() {
		if (currentSlideValue > timeSlide.minValue) {
			this.GetComponent<AudioSource> ().Play ();
			currentSlideValue--;
			timeSlide.value = currentSlideValue;
			ChangeDataResult ();
		}
	}


	/// <summary>
	/// The central refresh for the hour in currentSlideValue. It rewrites the raw panels, records
	/// each raw value as current, and computes eight derived results, each a signed sum of raw
	/// values times its Adjustment. It then drives the effects, rebuilds the trigram panel, sun and
	/// sky, fires the change particles and finally moves current into pre.
	/// </summary>
	void ChangeDataResult() {
		choosedTime.GetComponent<Text> ().text = currentSlideValue + ":00";
		weatherState.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo [currentSlideValue].summary;
		temperature.GetComponent<Text>().text = jsonForSEData.AllWeatherInfo [currentSlideValue].temperature.ToString () + "°C";

		//Change the data based on the current time slider
		float tempCCdata = jsonForSEData.AllWeatherInfo [currentSlideValue].cloudCover;
		cloudCover.GetComponent<Text> ().text = "Cloud Cover(0~1): " + tempCCdata;
		currentCCoriData = tempCCdata;

		float tempUVdata = jsonForSEData.AllWeatherInfo [currentSlideValue].uvIndex;
		uvIndex.GetComponent<Text>().text = "UV Index(0~11+): " + tempUVdata;
		currentUVoriData = tempUVdata;

		float tempAPdata = jsonForSEData.AllWeatherInfo [currentSlideValue].pressure;
		atmosphericPressure.GetComponent<Text> ().text = "Atmospheric Pressure(hPa): " + tempAPdata;
		currentAPoriData = tempAPdata;

		float tempHdata = jsonForSEData.AllWeatherInfo [currentSlideValue].humidity;
		humidity.GetComponent<Text> ().text = "Humidity(0~1): " + tempHdata;
		currentHuoriData = tempHdata;

		float tempWSdata = jsonForSEData.AllWeatherInfo [currentSlideValue].windSpeed;
		windSpeed.GetComponent<Text> ().text = "Wind Speed(m/s): " + tempWSdata;
		currentWSoriData = tempWSdata;

		float tempEdata = jsonForSEData.SEBasicInfo [0].elevation;
		elevation.GetComponent<Text> ().text = "Elevation(m): " + tempEdata;
		currentEloriData = tempEdata;

		float tempSMdata = jsonForTDData.DataForDay[currentSlideValue].soilMoisture;
		soilMoisture.GetComponent<Text>().text = "Soil Moisture(mV): " + tempSMdata;
		currentSMoriData = tempSMdata;

		float tempSTdata = jsonForTDData.DataForDay[currentSlideValue].soilTemperature;
		soilTemperature.GetComponent<Text>().text = "Soil Temperature(°C): " + tempSTdata;
		currentSToriData = tempSTdata;

		//cloudCover Result:
		float ccResult = (tempCCdata + tempHdata - tempSMdata) * CCAdjustment;
		cloudText.text = cloudCover.GetComponent<Text>().text + "\nBagua Result: " + ccResult;
		currentCCbaguaData = ccResult;

		//UV Index Result:
		float uvResult = (tempUVdata + ecgList[currentSlideValue] + tempWSdata + tempCCdata - tempHdata) * UVAdjustment;
		UVText.text = uvIndex.GetComponent<Text>().text + "\nBagua Result: " + uvResult;
		currentUVbaguaData = uvResult;

		//Atmosphere Pressure Result:
		float apResult = (tempAPdata + tempEdata - tempUVdata + leftForehead[currentSlideValue]) * APAdjustment;
		pressureText.text = atmosphericPressure.GetComponent<Text>().text + "\nBagua Result: " + apResult;
		currentAPbaguaData = apResult;

		//Humidity Result:
		float humResult = (tempHdata + tempAPdata + tempSMdata - tempSTdata - tempEdata) * HAdjustment;
		humidityText.text = humidity.GetComponent<Text>().text + "\nBagua Result: " + humResult;
		currentHubaguaData = humResult;

		//Wind Speed Result:
		float wsResult = (tempWSdata + tempHdata - tempAPdata) * WAdjustment;
		windSpeedText.text = windSpeed.GetComponent<Text>().text + "\nBagua Result: " + wsResult;
		currentWSbaguaData = wsResult;

		//Elevation Result:
		float ResultOfE = (tempEdata + tempUVdata - tempCCdata) * EAdjustment;
		elevationText.text = elevation.GetComponent<Text>().text + "\nBagua Result: " + ResultOfE;
		currentElbaguaData = ResultOfE;

		//Soil Moisture Result:
		float ResultOfSM = (tempSMdata + tempSTdata - tempUVdata) * SMAdjustment;
		soilMText.text = soilMoisture.GetComponent<Text>().text + "\nBagua Result: " + ResultOfSM;
		currentSMbaguaData = ResultOfSM;

		//Soil Temperature Result:
		float ResultOfST = (tempSTdata + tempUVdata - tempWSdata) * STAdjustment;
		soilText.text = soilTemperature.GetComponent<Text>().text + "\nBagua Result: " + ResultOfST;
		currentSTbaguaData = ResultOfST;


		Debug.Log("cloudCoverResult: " + ccResult);
		Debug.Log("uvIndexResult: " + uvResult);
		Debug.Log("pressureResult: " + apResult);
		Debug.Log("humidityResult: " + humResult);
		Debug.Log("windSpeedResult: " + wsResult);
		Debug.Log("elevationResult: " + ResultOfE);
		Debug.Log("soilMoistureResult: " + ResultOfSM);
		Debug.Log("soilTemperatureResult: " + ResultOfST);
		Debug.Log("ECG: " + ecgList[currentSlideValue]);
		Debug.Log("EEG: " + leftForehead[currentSlideValue]);

		//ApplyResult
		atmosphericPressureEffect.GetComponent<Transform> ().localScale = new Vector3 (1.0f, apResult, 1.0f);
		soilMoistureEffect.GetComponent<Renderer> ().material.SetFloat ("_edgeSize", ResultOfSM);
		elevationEffect.GetComponent<Transform> ().localPosition = new Vector3(3.09375f, ResultOfE, -7.33f);
		// Blue is 1 minus the soil temperature result, so a result of 0.3 gives the color (0.5,
		// 0.4, 0.7) with alpha 1.
		soilTemperatureEffect.GetComponent<Renderer> ().material.SetColor ("_MainColor", new Color (0.5f, 0.4f, 1.0f - ResultOfST));
		windEffect.GetComponent<FractalNew> ().maxRotationSpeed = wsResult;
		humidityEffect.GetComponent<ParticleSystemRenderer>().material.SetColor("_Color", new Color(0.04f, 0.6f, 1.0f, humResult));
		cloudCoverEffect.GetComponent<Renderer> ().material.SetFloat ("_EScale", ccResult);
		cloudCoverEffect.GetComponent<Renderer> ().material.SetFloat ("_EAmount", ccResult * 10f);
		UVEffect.GetComponent<Renderer> ().material.SetFloat ("_EScale", uvResult);

		//Reset the Diagram based on the new values
		setUpCurrentTrigram (tempTrigramIndex);
		PlaceSun (currentSlideValue);
		ChangeBackgroundExposure (currentSlideValue);

		// Must run before the copy below. It compares pre against current, and copying first would
		// make every pair equal and stop every particle system.
		showAddOrSubParticle ();

		preCCoriData = currentCCoriData;
		preCCbaguaData = currentCCbaguaData;
		preUVoriData = currentUVoriData;
		preUVbaguaData = currentUVbaguaData;
		preAPoriData = currentAPoriData;
		preAPbaguaData = currentAPbaguaData;
		preHuoriData = currentHuoriData;
		preHubaguaData = currentHubaguaData;
		preWSoriData = currentWSoriData;
		preWSbaguaData = currentWSbaguaData;
		preEloriData = currentEloriData;
		preElbaguaData = currentElbaguaData;
		preSMoriData = currentSMoriData;
		preSMbaguaData = currentSMbaguaData;
		preSToriData = currentSToriData;
		preSTbaguaData = currentSTbaguaData;
	}

	/// <summary>
	/// Treats the eight metrics alike, twice each: addSub compares raw values and yinYang compares
	/// derived results. A fall assigns sub_m or laoYin_m and plays, a rise assigns add_m or
	/// laoYang_m and plays, and exact float equality stops the system. Elevation's raw value is
	/// fixed per scene, so its addSub system stops after that scene's first refresh.
	/// </summary>
	void showAddOrSubParticle(){
		//cloudCover
		if (preCCoriData > currentCCoriData) {
			// GetComponent<Renderer> on a particle system's object returns its
			// ParticleSystemRenderer, so this replaces the material the particles are drawn with.
			CCaddSub.GetComponent<Renderer> ().material = sub_m;
			CCaddSub.Play();
		} else if (preCCoriData < currentCCoriData) {
			CCaddSub.GetComponent<Renderer> ().material = add_m;
			CCaddSub.Play();
		} else {
			CCaddSub.Stop();
		}

		if (preCCbaguaData > currentCCbaguaData) {
			CCyinYang.GetComponent<Renderer> ().material = laoYin_m;
			CCyinYang.Play();
		} else if (preCCbaguaData < currentCCbaguaData) {
			CCyinYang.GetComponent<Renderer> ().material = laoYang_m;
			CCyinYang.Play();
		} else {
			CCyinYang.Stop();
		}

		//UV Index
		if (preUVoriData > currentUVoriData) {
			UVaddSub.GetComponent<Renderer> ().material = sub_m;
			UVaddSub.Play();
		} else if (preUVoriData < currentUVoriData) {
			UVaddSub.GetComponent<Renderer> ().material = add_m;
			UVaddSub.Play();
		} else {
			UVaddSub.Stop();
		}

		if (preUVbaguaData > currentUVbaguaData) {
			UVyinYang.GetComponent<Renderer> ().material = laoYin_m;
			UVyinYang.Play();
		} else if (preUVbaguaData < currentUVbaguaData) {
			UVyinYang.GetComponent<Renderer> ().material = laoYang_m;
			UVyinYang.Play();
		} else {
			UVyinYang.Stop();
		}

		//pressure
		if (preAPoriData > currentAPoriData) {
			APaddSub.GetComponent<Renderer> ().material = sub_m;
			APaddSub.Play();
		} else if (preAPoriData < currentAPoriData) {
			APaddSub.GetComponent<Renderer> ().material = add_m;
			APaddSub.Play();
		} else {
			APaddSub.Stop();
		}

		if (preAPbaguaData > currentAPbaguaData) {
			APyinYang.GetComponent<Renderer> ().material = laoYin_m;
			APyinYang.Play();
		} else if (preAPbaguaData < currentAPbaguaData) {
			APyinYang.GetComponent<Renderer> ().material = laoYang_m;
			APyinYang.Play();
		} else {
			APyinYang.Stop();
		}

		//humidity
		if (preHuoriData > currentHuoriData) {
			HuaddSub.GetComponent<Renderer> ().material = sub_m;
			HuaddSub.Play();
		} else if (preHuoriData < currentHuoriData) {
			HuaddSub.GetComponent<Renderer> ().material = add_m;
			HuaddSub.Play();
		} else {
			HuaddSub.Stop();
		}

		if (preHubaguaData > currentHubaguaData) {
			HuyinYang.GetComponent<Renderer> ().material = laoYin_m;
			HuyinYang.Play();
		} else if (preHubaguaData < currentHubaguaData) {
			HuyinYang.GetComponent<Renderer> ().material = laoYang_m;
			HuyinYang.Play();
		} else {
			HuyinYang.Stop();
		}

		//wind speed
		if (preWSoriData > currentWSoriData) {
			WSaddSub.GetComponent<Renderer> ().material = sub_m;
			WSaddSub.Play();
		} else if (preWSoriData < currentWSoriData) {
			WSaddSub.GetComponent<Renderer> ().material = add_m;
			WSaddSub.Play();
		} else {
			WSaddSub.Stop();
		}

		if (preWSbaguaData > currentWSbaguaData) {
			WSyinYang.GetComponent<Renderer> ().material = laoYin_m;
			WSyinYang.Play();
		} else if (preWSbaguaData < currentWSbaguaData) {
			WSyinYang.GetComponent<Renderer> ().material = laoYang_m;
			WSyinYang.Play();
		} else {
			WSyinYang.Stop();
		}

		//elevation
		if (preEloriData > currentEloriData) {
			EladdSub.GetComponent<Renderer> ().material = sub_m;
			EladdSub.Play();
		} else if (preEloriData < currentEloriData) {
			EladdSub.GetComponent<Renderer> ().material = add_m;
			EladdSub.Play();
		} else {
			EladdSub.Stop();
		}

		if (preElbaguaData > currentElbaguaData) {
			ElyinYang.GetComponent<Renderer> ().material = laoYin_m;
			ElyinYang.Play();
		} else if (preElbaguaData < currentElbaguaData) {
			ElyinYang.GetComponent<Renderer> ().material = laoYang_m;
			ElyinYang.Play();
		} else {
			ElyinYang.Stop();
		}

		//soil moisture
		if (preSMoriData > currentSMoriData) {
			SMaddSub.GetComponent<Renderer> ().material = sub_m;
			SMaddSub.Play();
		} else if (preSMoriData < currentSMoriData) {
			SMaddSub.GetComponent<Renderer> ().material = add_m;
			SMaddSub.Play();
		} else {
			SMaddSub.Stop();
		}

		if (preSMbaguaData > currentSMbaguaData) {
			SMyinYang.GetComponent<Renderer> ().material = laoYin_m;
			SMyinYang.Play();
		} else if (preSMbaguaData < currentSMbaguaData) {
			SMyinYang.GetComponent<Renderer> ().material = laoYang_m;
			SMyinYang.Play();
		} else {
			SMyinYang.Stop();
		}

		//soil temperature
		if (preSToriData > currentSToriData) {
			STaddSub.GetComponent<Renderer> ().material = sub_m;
			STaddSub.Play();
		} else if (preSToriData < currentSToriData) {
			STaddSub.GetComponent<Renderer> ().material = add_m;
			STaddSub.Play();
		} else {
			STaddSub.Stop();
		}

		// Soil temperature is the last pair. Each block reads only its own fields, so the order of
		// the blocks does not change the outcome.
		if (preSTbaguaData > currentSTbaguaData) {
			STyinYang.GetComponent<Renderer> ().material = laoYin_m;
			STyinYang.Play();
		} else if (preSTbaguaData < currentSTbaguaData) {
			STyinYang.GetComponent<Renderer> ().material = laoYang_m;
			STyinYang.Play();
		} else {
			STyinYang.Stop();
		}
	}
	#endregion

	/// <summary>
	/// Only the graphs are rebuilt per frame. Everything else in this class runs in response to
	/// input events or Select.
	/// </summary>
	void Update(){

		setUpLineGraph ();

	}


	/// <summary>
	/// The three ranges do not overlap, so only one assignment applies. Hours up to 4 and from 20
	/// give 0.4. Hours 5 to 12 rise as t/12 (6 gives 0.5, 12 gives 1.0), and hours 13 to 19 fall as
	/// 12/t (16 gives 0.75, 19 about 0.63).
	/// </summary>
	void ChangeBackgroundExposure(float timeValue)
	{
		if (timeValue <= 4f || timeValue >= 20f)
		{
			currentExposure = 0.4f;
		}
		if (timeValue > 4f && timeValue <= 12f)
		{
			currentExposure = timeValue / 12f;
		}
		if (timeValue > 12f && timeValue < 20f)
		{
			currentExposure = 12f / timeValue;
		}
		// Writes to the skybox material from RenderSettings, the same material whose mainTexture
		// showLaser and hideLaser swap.
		RenderSettings.skybox.SetFloat("_Exposure", currentExposure);
	}

	/// <summary>
	/// While the trigger is held, the skybox shows the current environment's Ori_Background.
	/// hideLaser restores its m_Background, and both read m_Index at the moment of the event.
	/// </summary>
	void showLaser(){
		bigBall.SetActive (true);
		triggerLaser.SetActive (true);

		triggerLaser.GetComponent<AudioSource> ().Play ();

		RenderSettings.skybox.mainTexture = m_PhotoLibrary.m_Environments[m_Index].Ori_Background;
	}

	void hideLaser(){
		bigBall.SetActive (false);
		triggerLaser.SetActive (false);

		RenderSettings.skybox.mainTexture = m_PhotoLibrary.m_Environments[m_Index].m_Background;
	}

	/// <summary>
	/// Index must be 0 to 7, because trigramMats[Index] is read before the switch. The starting
	/// color equals case 0's.
	/// </summary>
	void changeTrigramParticleEffect(int Index){

		currentTrigramParticle = trigramMats [Index];
		trigramParticle.GetComponent<Renderer> ().material = currentTrigramParticle;

		Color tempColor = new Color (0.38f, 0.03f, 0.95f, 1.0f);

		switch (Index) {

		case 0:
			//blue
			tempColor = new Color (0.38f, 0.03f, 0.95f, 1.0f);
			break;

		case 1:
			//gray white
			tempColor = new Color (0.5f, 0.5f, 0.6f, 1.0f);
			break;

		case 2:
			//white
			tempColor = new Color (0.9f, 0.9f, 0.8f, 1.0f);
			break;

		case 3:
			//pink
			tempColor = new Color (0.9f, 0.0f, 0.7f, 1.0f);
			break;

		case 4:
			//red
			tempColor = new Color (0.98f, 0.06f, 0.1f, 1.0f);
			break;

		case 5:
			//purple
			tempColor = new Color (0.5f, 0.01f, 0.8f, 1.0f);
			break;

		case 6:
			//green
			tempColor = new Color (0.2f, 2.70f, 1.2f, 1.0f);
			break;

		case 7:
			//cyan
			tempColor = new Color (0.4f, 0.7f, 0.9f, 1.0f);

			break;

		}

		// Multiplying by 2 doubles all four components, alpha included, so red (0.98, 0.06, 0.1,
		// 1) becomes (1.96, 0.12, 0.2, 2). Color converts implicitly to the Vector4 that SetVector
		// takes.
		trigramTrail_M.SetVector("_MainColor", tempColor * 2);
	}
}
