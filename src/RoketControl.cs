using UnityEngine;
using System.Collections;

/// <summary>
/// Level controller on the player drone. It handles input, thrust, death, the timer, crystal
/// completion, saved progress, stars and points, dialogs and drone unlocks.
/// </summary>
public class RoketControl : MonoBehaviour {
	//Скорость перемещения и притяжения.
	public float movePower = 1;
	public float magnetPower = 1;
	//Объекст-партикл.
	public GameObject roketParticle;
	//Партикл разрушения.
	public ParticleSystem destroyParticle;
	//Партикл портала.
	public ParticleSystem portal;
	//Перменная для ввода времени.
	private TextMesh timer;
	//Переменная для названия времени таймера.
	private string timerText;
	//Регистратор прихода сообщения разрушения.
	[System.NonSerialized]
	public bool destr = false;
	//Камера для интерфейса.
	private Camera GUICam;
	//Источник звука балансира.
	public AudioSource engineSound;
	//Источник звука разрушения.
	public AudioSource destroySound;
	//Источник звука удаления(оболочки).
	public AudioSource gate;
	//Источники речи.
	public AudioClip[] destroySpeech;
	//Переменная для анимации портала.
	public Animator anim;
	//Массив объектов выполняющих функции портала.
	public GameObject[] childrens;
	/// <summary>
	/// Starts true, so the first Update shows the portal children and plays the portal once. At
	/// level end it is played again.
	/// </summary>
	private bool portalOpen = true;
	//Переменная на случай перехода скрипта со звездным временем на уровень на другой объект.
	private float bestTimeLevel;
	private Vector3 tapPos;
	private Vector3 moveDir;
	private float camZ;
	//Разрешение перемещения Дрона.
	private bool move;
	//Регистратор разрешения играть со временем.
	private bool firstTap;
	//Время прохождения уровня. Типо realtime(честное время).
	private decimal time;
	/// <summary>
	/// Build index of the scene. It is the suffix for the BestTime, StarIndex and Points keys.
	/// </summary>
	private int levelIndex;
	//Поиск кристаллов.
	private GameObject[] crystals;
	//Регистратор окончания уровня.
	private bool noCrystal, endLevel;
	private GameObject droneSprite1,droneSprite2,droneSprite3,droneSprite4,endLevelDial, smallDialog;
	private bool smallDialogOpen;
	private TextMesh fail;
	
	void Start () {
		//Если игра только началась, то даем Дрона 1
		if(PlayerPrefs.GetInt("DroneSum") == 0){
			// DroneSum is the number of unlocked drones. A missing key reads as 0, so the first
			// drone is granted.
			PlayerPrefs.SetInt("DroneSum",1);
		}
		//Находим спрайты дронов.
		droneSprite1 = GameObject.FindGameObjectWithTag("sprite1");
		droneSprite2 = GameObject.FindGameObjectWithTag("sprite2");
		droneSprite3 = GameObject.FindGameObjectWithTag("sprite3");
		droneSprite4 = GameObject.FindGameObjectWithTag("sprite4");
		//Камера для интерфейса.
		GUICam = GameObject.FindGameObjectWithTag("GUICam").camera;
		//Находим текст таймера и записываем его в переменную.
		timer = GameObject.FindGameObjectWithTag("Timer").GetComponent<TextMesh>();
		//Включаем его.
		timer.renderer.enabled = true;
		//Запоминаем исходный текст таймера.
		timerText = timer.text;
		//Выводим начальное время.
		timer.text = timerText+" 0.00";
		//Поиск номера текущего уровня. 
		levelIndex = Application.loadedLevel;
		//Рассчитываем дальность камеры.
		camZ = -Camera.main.transform.position.z;
		//Поиск всех кристалов.
		crystals = GameObject.FindGameObjectsWithTag("Crystal");
		//Выключаем гравитацию объекта этого скрипта.
		rigidbody.useGravity = false;
		//Создаем экземпляр для перениса переменной.
		StarTimeLevel star = GameObject.FindGameObjectWithTag("Level").GetComponent<StarTimeLevel>();
		//Перенос переменной.
		bestTimeLevel = star.StarTime;
		//Поиск окончательного диалога
		endLevelDial = GameObject.FindGameObjectWithTag("EndLevelDialog");
		smallDialog = GameObject.FindGameObjectWithTag("SmallDialog");
		//Если этот уровень последний, то запрещаем открытие следующего уровня.
		if(Application.levelCount == levelIndex + 1){
			// On the last scene in the build, the Next button is hidden and its disabled look is
			// shown.
			GameObject nextButt = GameObject.FindGameObjectWithTag("NextButt");
			nextButt.renderer.enabled = false;
			GameObject nextButtD = GameObject.FindGameObjectWithTag("NextButtD");
			nextButtD.renderer.enabled = true;
		}
	}
	
	void Update () {
		//Проверяем была ли завершена пересостыковка.
		if(portalOpen && !endLevel){
			//Цикл включения чайлдренов.
			foreach(GameObject obj in childrens){
				//Включаем.
				obj.renderer.enabled = true;
			}
			//Говорим что своджка кончена.
			portalOpen = false;
			//Включаем портал.
			portal.Play();
		}
		
		// UI taps are raycast from the interface camera up to 10 units and matched by collider
		// name.
		if(Input.GetMouseButtonDown(0)){
			RaycastHit hit;
			Ray mouseTab = GUICam.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(mouseTab,out hit, 10)){
				if(hit.collider.name == "Reload"){
					TouchSense.instance.playBuiltinEffect(1);
					smallDialogOpen = false;
					Application.LoadLevel(levelIndex);
				}else if(hit.collider.name == "Next"){
					TouchSense.instance.playBuiltinEffect(1);
					PlayerPrefs.DeleteKey("LevelStarted");
					if(Application.levelCount > levelIndex+1){
						Application.LoadLevel(levelIndex+1);
					}
				}else if(hit.collider.name == "Menu"){
					TouchSense.instance.playBuiltinEffect(1);
					if(fail != null){
						fail.renderer.enabled = false;
					}
					// The pause dialog opens only while the end-of-level dialog is not visible.
					if(!endLevelDial.renderer.isVisible){
						smallDialogOpen = true;
					}
				}else if(hit.collider.name == "Close"){
					TouchSense.instance.playBuiltinEffect(1);
					smallDialogOpen = false;
				}else if(hit.collider.name == "Ok"){
					TouchSense.instance.playBuiltinEffect(1);
					// The time scale is restored before loading the menu, so the menu does not
					// start paused.
					Time.timeScale = 1;
					smallDialogOpen = false;
					PlayerPrefs.DeleteKey("LevelStarted");
					Application.LoadLevel("MainMenu");
				}
			}
		}
		
		if(smallDialogOpen){
			smallDialog.transform.localPosition = Vector3.Lerp(smallDialog.transform.localPosition, new Vector3(smallDialog.transform.localPosition.x,0,smallDialog.transform.localPosition.z), Time.deltaTime*30);
			if(smallDialog.transform.localPosition.y < 0.02f){
				// The game pauses only once the dialog has slid within 0.02 of y = 0. While
				// paused, deltaTime is 0 and the dialog stops moving.
				Time.timeScale = 0;
			}
		}else{
			smallDialog.transform.localPosition = Vector3.Lerp(smallDialog.transform.localPosition, new Vector3(smallDialog.transform.localPosition.x,7,smallDialog.transform.localPosition.z), Time.deltaTime*30);
			// Runs every frame while the dialog is closed, so closing it unpauses the game in the
			// same frame.
			Time.timeScale = 1;
		}
		//Проверяем, не дал ли сигнал разрушения объект, который ей должен дать.
		if(destr){
			//Выключаем звук.
			engineSound.mute = true;
			//Запрещаем перемещение Дрона.
			firstTap = false;
			//Запрещаем перемещение Дрона.
			move = false;
			//Выключаем партикл.
			roketParticle.particleSystem.enableEmission = false;
			//Проверяем включена ли визуализация на объекте этого скрипта.
			if(gameObject.renderer.enabled){
				//Вибрируем.
				Handheld.Vibrate();
				//Выключаем коллайдер.
				gameObject.collider.enabled = false;
				//Переменная микширования языков.
				int s = Random.Range(0,destroySpeech.Length);
				//Проигрываем звук.
				gate.PlayOneShot(destroySpeech[s]);
				//Проигрываем звук.
				destroySound.Play();
				//Выполняем смену цвета таймера.
				timer.color = Color.red;
				//Испускаем партикл.
				destroyParticle.Emit(30);
				//Выключаем визуализацию.
				gameObject.renderer.enabled = false;
				//Выключаем кинематику.
				gameObject.rigidbody.isKinematic = true;
				// This block runs once, because it hides the renderer that guards it.
				GA.API.Design.NewEvent("Death");
				if(!endLevel){
					fail = GameObject.FindGameObjectWithTag("FailText").GetComponent<TextMesh>();
				}
				foreach(GameObject obj in childrens){
					obj.renderer.enabled = false;
				}
			}
			// The fail text grows by 0.5 per second until its size reaches 0.1.
			if(fail != null && fail.characterSize < 0.1f){
					fail.characterSize += Time.deltaTime*0.5f;
			}
		}else if(!firstTap && !endLevel && noCrystal){
			// OpenedLevels only grows. Finishing scene n stores n + 1.
			if(PlayerPrefs.GetInt("OpenedLevels")<= levelIndex){
				PlayerPrefs.SetInt("OpenedLevels",levelIndex+1);
			}
			rigidbody.useGravity = false;
			rigidbody.drag = 10;
			engineSound.mute = true;
			move = false;
			roketParticle.particleSystem.enableEmission = false;
			timer.color = Color.green;
			float tTime = (float)System.Math.Round(time,2);
			float pTime = PlayerPrefs.GetFloat("BestTime"+levelIndex);
			// GetFloat returns 0 for a missing key, so 0 means no best time is saved yet.
			if (pTime > 0){
				if(tTime < pTime){
					PlayerPrefs.SetFloat("BestTime"+levelIndex,tTime);
					GA.API.Design.NewEvent("Best Time",tTime);
				}
			}else if(pTime == 0){
				PlayerPrefs.SetFloat("BestTime"+levelIndex,tTime);
				GA.API.Design.NewEvent("Best Time",tTime);
			}
			//Определяем кристал для времени.
			int index = PlayerPrefs.GetInt("StarIndex"+levelIndex);
			//Проверяем не меньше ли сколько времени прошло от лимита.
			if(tTime > bestTimeLevel){
				//Проверяем не лежит ли пройденное время между полтора и два раза умноженного лимита.
				if(tTime > bestTimeLevel*1.5f && tTime < bestTimeLevel*2f && index == 0){
					//Открываем кристал.
					PlayerPrefs.SetInt("StarIndex"+levelIndex,1);
				//Если пройденное время меньше полтора лимита.
				}else if(tTime < bestTimeLevel*1.5f && index < 2){
					PlayerPrefs.SetInt("StarIndex"+levelIndex,2);
				}
			//Если пройденное время меньше или равно лимиту.
			}else if(tTime <= bestTimeLevel && index < 3){
				PlayerPrefs.SetInt("StarIndex"+levelIndex,3);
			}
			TextMesh points = GameObject.FindGameObjectWithTag("Points").GetComponent<TextMesh>();
			int bPoints = PlayerPrefs.GetInt("Points"+levelIndex);
			// Points are StarTime / time * 10000; 10 / 12.5 gives 8000. Only the gain over the
			// stored score is added to AllPoints.
			int aPoints = Mathf.RoundToInt((bestTimeLevel/tTime)*10000);
			if(aPoints > bPoints){
				points.text = points.text + " +"+ (aPoints - bPoints).ToString();
				PlayerPrefs.SetInt("Points"+levelIndex,aPoints);
				int allPoints = PlayerPrefs.GetInt("AllPoints");
				PlayerPrefs.SetInt("AllPoints",allPoints + (aPoints - bPoints));
			}else{
				points.text = points.text+" +0";
			}
			endLevel = true;
		//Основное управление.
		}else if(!endLevel){
			//Проверяем нажата ли кнопка переключеиня в положкение перемещения.
			if(Input.GetMouseButton(0)){
				//Разрешаем игру со временем.
				if(!noCrystal){
					// The timer starts on the first touch, and only while crystals remain.
					firstTap = true;
				}
				engineSound.mute = false;
				//Определяем положение точки нажатия.
				tapPos  = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,camZ));
				//Рассчитываем расстояние между Дорном и точкой нажатия.
				moveDir = transform.position - tapPos;
				//Устанавливаем положение партикла в соотвествии с движением дрона.
				roketParticle.transform.rotation = Quaternion.LookRotation(-moveDir);
				//Включаем партикл.
				roketParticle.particleSystem.enableEmission = true;
				//Разрешаем перемещение Дрона.
				move = true;
			}else{
				engineSound.mute = true;
				//Запрещаем перемещение Дрона.
				move = false;
				//Выключаем партикл.
				roketParticle.particleSystem.enableEmission = false;
			}
			//Проверяем, разрешено ли играть со временем.
			if(firstTap){
				//Делаем честное время.
				time += (decimal)Time.deltaTime;
				//Колстинг полученной информации в timer.text
				timer.text = timerText+" " + System.Math.Round(time,2).ToString();
				//Включаем гравитацию.
				rigidbody.useGravity = true;
			}
		}else if(endLevel){
			//Старт анимации.
			anim.SetBool("EndLevel",true);
			//Если портал закрыт уже, то открываем.
			if(!portalOpen){
				portal.Play();
				portalOpen = true;
				gate.Play();
			}
			StartCoroutine(Wait());
		}
		//Проверяем остались ли на сцене еще Кристалы.
		for(int i = 0;i < crystals.Length; i++){
			//Проверяем на сцене объекты кристалов до тех пор пока есть хоть один.
			if(crystals[i].tag == "Crystal"){
				break;
			}else if(i == crystals.Length-1){
				//Если кристалов больше нет мы запрещаем играть со временем.
				firstTap = false;
				noCrystal = true;
			}		
		}
	}
	
	//Функция проверки коллизий.
	//Если объект этого скрипта сталкивается с объектом имеющим коллайдер то вызывается эта функция.
	void OnCollisionEnter(Collision coll){
		// Only Untagged colliders destroy the drone. Tagged objects are passed through this check.
		if(coll.gameObject.tag == "Untagged"){
			destr = true;
			firstTap = false;
		}
	}
	/// <summary>
	/// The end dialog scripts start after 1 s, and the drone unlock shows after a further 0.5 s.
	/// </summary>
	IEnumerator Wait(){
		yield return new WaitForSeconds(1);
		endLevelDial.GetComponent<LevelMasterStar>().enabled = true;
		endLevelDial.GetComponent<LevelComplite>().enabled = true;
		endLevelDial.GetComponent<Animator>().enabled = true;
		yield return new WaitForSeconds(0.5f);
		// Build indices 9, 18, 27 and 36 unlock drones. Each unlock needs DroneSum to be exactly
		// one below, so unlocks happen in order and replays do not repeat them.
		if(Application.loadedLevel == 9 || Application.loadedLevel == 18 || Application.loadedLevel == 27 || Application.loadedLevel == 36){
			//Если текущий уровень 9, 18, 27 или 36, то показать спрайт нового дрона.
			if(Application.loadedLevel == 9){
				if(PlayerPrefs.GetInt("DroneSum") == 1){
					droneSprite1.renderer.enabled = true;
					droneSprite1.GetComponent<Animator>().enabled = true;
					droneSprite1.GetComponent<AudioSource>().enabled = true;
					PlayerPrefs.SetInt("DroneSum",2);
				}
			}else if(Application.loadedLevel == 18){
				if(PlayerPrefs.GetInt("DroneSum") == 2){
					droneSprite2.renderer.enabled = true;
					droneSprite2.GetComponent<Animator>().enabled = true;
					droneSprite2.GetComponent<AudioSource>().enabled = true;
					PlayerPrefs.SetInt("DroneSum",3);
				}
			}else if(Application.loadedLevel == 27){
				if(PlayerPrefs.GetInt("DroneSum") == 3){
					droneSprite3.renderer.enabled = true;
					droneSprite3.GetComponent<Animator>().enabled = true;
					droneSprite3.GetComponent<AudioSource>().enabled = true;
					PlayerPrefs.SetInt("DroneSum",4);
				}
			}else if(Application.loadedLevel == 36){
				if(PlayerPrefs.GetInt("DroneSum") == 4){
					droneSprite4.renderer.enabled = true;
					droneSprite4.GetComponent<Animator>().enabled = true;
					droneSprite4.GetComponent<AudioSource>().enabled = true;
					PlayerPrefs.SetInt("DroneSum",5);
				}
			}
		}
	}
	
	//Функция для работы с физикой.
	void FixedUpdate(){
		//Проверяем разрешено ли перемещение.
		if(move){
			//Производим перемещение при помощи физики.
			rigidbody.AddForce(moveDir.normalized * movePower);
		}
	}
}
