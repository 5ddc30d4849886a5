using UnityEngine;

/// <summary>
/// Андистрой. Данный скрипт не позволяет удалять объект на котором он установлен при переходе от одной загружаемой сцены к другой.
/// </summary>
public class Undestroy : MonoBehaviour {
	//Экземпляр для обращения к объекту.
	public static Undestroy instance;
	
	//Функция пробуждения скрипта.
	//Выполняется в первую очередь.
	void Awake () {
		//Проверяем есть ли в игре экземпляр объекта с данным скриптом.
		if(instance){
			//Уничтожаем новый объект.
			DestroyImmediate(gameObject);
		}else{
			//Делаем иммортал объект.
			DontDestroyOnLoad(gameObject);
			//Считаем текущий экземпляр найденным.
			instance = this;
		}
	}
}
