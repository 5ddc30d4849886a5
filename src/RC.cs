using UnityEngine;

/// <summary>
/// Holding the pointer pushes the drone away from the touch point. Any collision except with Exit
/// or Platform hides the drone and freezes it as kinematic.
/// </summary>
public class RC : MonoBehaviour {
	//Скорость перемещения.
	public float movePower = 1;
	//Объекст-партикл.
	public GameObject roketParticle;
	//Партикл разрушения.
	public ParticleSystem destroyParticle;
	private Vector3 tapPos;
	/// <summary>
	/// moveDir points from the touch to the drone, so the force pushes away from the finger and the
	/// flame faces the finger.
	/// </summary>
	private Vector3 moveDir;
	private float camZ;
	//Разрешение перемещения Дрона.
	private bool move;
	
	void Start () {
		// Camera depth used with ScreenToWorldPoint, so touches map onto the z = 0 plane when the
		// camera looks along the z axis.
		camZ = -Camera.main.transform.position.z;
	}
	
	// Update is called once per frame
	void Update () {
		//Проверяем нажата ли кнопка переключеиня в положкение перемещения.
		if(Input.GetMouseButton(0)){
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
			//Запрещаем перемещение Дрона.
			move = false;
			//Выключаем партикл.
			roketParticle.particleSystem.enableEmission = false;
		}
	}
	
	//Функция проверки коллизий.
	//Если объект этого скрипта сталкивается с объектом имеющим коллайдер то вызывается эта функция.
	void OnCollisionEnter(Collision coll){
		//Проверяем тэги объектов между которым произошкло столкновение.
		if(coll.gameObject.tag != "Exit" && coll.gameObject.tag != "Platform"){
			//Испускаем партикл разрушения.
			destroyParticle.Emit(20);
			//Выключаем визуализацию.
			gameObject.renderer.enabled = false;
			//Выключаем кинематику.
			gameObject.rigidbody.isKinematic = true;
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
