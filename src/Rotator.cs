using UnityEngine;

/// <summary>
/// Ротатор. Данный скрипт выполняет вращение объекта скорростью указанной в окне инспектора.
/// </summary>
public class Rotator : MonoBehaviour {
	//Скорость вращения.
	public float rotateSpeed = 1;
	//Создание Transform.
	private Transform tempTrens;
	
	/// <summary>
	/// Rotates about the local z axis at rotateSpeed degrees per second. The transform is cached
	/// once.
	/// </summary>
	void Start () {
		//Определяем трансформ, к которому прикреплен данный скрипт.
		tempTrens = transform;
	}
	
	//Основной цикл программы
	void Update () {
		//Производим вращение объекта.
		tempTrens.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);
	}
}
