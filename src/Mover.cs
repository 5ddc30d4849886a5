using UnityEngine;

/// <summary>
/// Мувер. Данный скрипт определяет перемещение врагов между заранее заданными точками.
/// </summary>
public class Mover : MonoBehaviour {
	//Массив точек.
	public Transform[] movePoints;
	//Объект, который двигается между точкаими.
	public Transform centerObject;
	//Вепя паузы в позициях.
	public float mainPause = 1;
	//Время паузы в крайних точках.
	public float workPause = 1;
	//Скорость перемещения между точками.
	public float speed = 1;
	//Компенсация зазора.
	private float distCor;
	//Скорость сглаживания.
	public float smooth = 1;
	/// <summary>
	/// timeCounter is the absolute Time.time at which the next leg may start, and counter is the
	/// index of the point currently targeted.
	/// </summary>
	private float timeCounter;
	private int counter;
	private bool move;
	private bool upDir;
	/// <summary>
	/// cross marks a leg that ends at the first or last point, so the stop there waits workPause
	/// instead of mainPause.
	/// </summary>
	private bool cross;
	private Vector3 destination;
	private Transform tempTrans;
	
	//Начало отсчета скрипта.
	void Start(){
		//Определяем трансформ, к которому прикреплен данный скрипт. Это целевой объект для сглаживания.
		tempTrans = transform;
		//Задаем значение компенсации зазоров.
		distCor = 0.015f*speed;
		//Задаем время паузы между первым перемещением.
		timeCounter = mainPause + Time.time;
	}
	
	//Основной цикл программы.
	void Update (){
		//Проверяем достигли ли пройденного времени величины паузы между позициями.
		if(Time.time >= timeCounter && !move){
			//Проверяем начато ли перемещение.
			if(counter == 0){
				//Условие выполняется в самом начале, когда тамплиер находится на первой точке.
				upDir = true;
				move = true;
				counter++;
				// The first leg always goes from point 0 to point 1, so movePoints needs at least
				// two entries.
				destination = movePoints[counter].position;
			//Проверяем выполнено ли условие направления по возрастающей индексов точек.
			}else if(counter < movePoints.Length - 1 && upDir){
				move = true;
				counter++;
				destination = movePoints[counter].position;
			//Проверяем достигли ли мы последней точки.
			}else if(counter == movePoints.Length - 1){
				// On reaching the last point, the direction flips.
				upDir = false;
				move = true;
				counter--;
				destination = movePoints[counter].position;
			//В любом другом случае просто уменьшаем индекс точки.
			}else if(counter > 0){
				move = true;
				counter--;
				destination = movePoints[counter].position;
			}
			cross = counter == 0 || counter == movePoints.Length - 1;
		}
		//Определяем расстояние между сглаживаемым объектом и целевой точкой перемещения.
		float dist = Vector3.Distance(tempTrans.position,destination);
		// Arrival is measured from this smoothed transform, not from centerObject, so the snap
		// waits for the lagging copy. The gap is 0.015 * speed; with speed 2 that is 0.03 units.
		if(move){
			//Проверяем, вышло ли перемещение за пределы размера зазора.
			if(dist > distCor){
				//Выполняем перемещение целевого объекта.
				centerObject.Translate((destination-centerObject.transform.position).normalized * Time.deltaTime * speed);
			//Перемещение не вышло за пределы размера зазора.
			}else if(!cross){
				// Snapping removes the leftover gap, so each leg starts exactly on its point.
				centerObject.position = destination;
				timeCounter = Time.time + mainPause;
				move = false;
			//Перемещение в пределах зазора в точке разворота объекта.
			}else if(cross){
				centerObject.position = destination;
				timeCounter = Time.time + workPause;
				move = false;
				cross = false;
			}
		}
		//Сглаживаем перемещение объекта.
		tempTrans.position = Vector3.Lerp(tempTrans.position,centerObject.position, Time.deltaTime * smooth);
	}
}
