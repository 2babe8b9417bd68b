using UnityEngine;

[ExecuteInEditMode]
public class CoinsSpawner : MonoBehaviour {
	public GameObject coinPrefab;
	public Transform[] coinLinePoints;
	public int coinsCount;

	GameObject[] coins;

	[System.NonSerialized] //бо інакше воно вдругим зі сцен перезапишеться
	public bool drawPath = false;

	protected virtual void Start(){

	}

	public virtual void SpawnCoins(){
		Vector3[] pos = new Vector3[coinLinePoints.Length];

		for(int i = 0; i < pos.Length; i++){
			pos[i] = coinLinePoints[i].position;
		}

		//виикликаємо фунцію спавину
		SpawnCoinsOnLine(coinPrefab,pos,coinsCount);
	}

	//це метод для інстанціїу монет на умовній лінії в просторі
	protected virtual void SpawnCoinsOnLine(GameObject go,Vector3[] points,int count){
		float i = 0.0f;
		float step = Mathf.InverseLerp (0, Vector3.Distance(points[0],points[points.Length - 1]), Vector3.Distance(points[0],points[points.Length -1]) / count);

		if(coins != null){
			DeleteCoins ();
		}

		coins = new GameObject[count];

		//спавнимо
		for(int j = 0; j < count; j++){
			coins[j] = Instantiate(go,Vector3.Lerp(points[0],points[points.Length -1],i),Quaternion.identity) as GameObject;

			coins[j].transform.parent = transform;

			i += step;
		}

	}

	public Transform[] AddPoint(Transform[] points,Transform p){
		//копіюємо теперешній масив
		Transform[] newPoints = points;

		//тепер ми додаємо ще одну частину масиву
		//котра буде рівна длині перешого
		points = new Transform[newPoints.Length + 1];

		//копіюємо переший масив на новий
		newPoints.CopyTo(points,0);

		//присвоюємо останньому елементу новий ніпракований трансформ
		points [points.Length - 1] = p;

		//пишем if чтобы первая точка не перемещалась
		if(points.Length > 1){
			//прираумемо точку попердь попердього д останньої
			p.transform.position = points [points.Length - 2].position;
		}

		//виводим з методу
		return points;
	}

	//кастомний метод дестрою
	public void DeletePoints(){
		foreach(Transform i in coinLinePoints){
			DestroyImmediate (i.gameObject);
			//деструктуємо в масиві
		}

		coinLinePoints = null;
	}

	//викидуємо монетки
	public void DeleteCoins(){
		foreach(GameObject i in coins){
			DestroyImmediate (i);
			//деструктуємо в масиві
		}

		coins = null;
	}
}
