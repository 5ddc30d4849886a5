using UnityEngine;

/// <summary>
/// Half a second after Start, it spawns drons[num], gives its transform to CameraFollow and
/// destroys itself, so exactly one drone spawns. num must index into drons.
/// </summary>
public class Starter : MonoBehaviour {
	//Массив объектов дронов.
	public GameObject[] drons;
	//Регистратор проиндексированого дрона.
	[System.NonSerialized]
	public int num;
	private float startTime;
	
	void Start () 
	{
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > startTime + 0.5f){
			//Создаем объект в указанном положении.
			GameObject spwDron = (GameObject) Instantiate(drons[num], transform.position, drons[num].transform.rotation);
			//Создаем экземпляр скрипта камера фоллов.
			CameraFollow cam = Camera.main.GetComponent<CameraFollow>();
			//Забираем трансформ объекта к которому камера фоллов будет присоединена.
			cam.roket = spwDron.transform;
			//Удаляем объект за собой.
			Destroy(gameObject);
		}
	}
}
