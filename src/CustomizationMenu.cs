using UnityEngine;

public class CustomizationMenu : MonoBehaviour {
	[SerializeField] GameObject[] characters; //массив с игроками в игре
	[SerializeField] Transform playerHolder; //место для спавна игрока в меню настроек
	GameObject player;	//ссылка на игрока в меню настроек

	//Виджет скрола кнопок со списком игроков
	[SerializeField] Transform charactersContent;
	RectTransform rt_charactersContent;

	//Кнопки-призраки для массива с кнопками
	[SerializeField] GameObject[] ui_CharacterButtons;

	//Маленькое меню в котором мы можем редактировать объекты игрока
	[SerializeField] PlayerCustomizationPanelUI playerCustomizationPanel;

	float characterButtonsOffset = 200;

	void Start(){
		//ссылка на трансформ скрола
		rt_charactersContent = charactersContent.GetComponent<RectTransform>();

		//спавним кнопки - призраки для скрола и спавн игроков
		SetRectArrayInsideRectAndScaleParentRect (ui_CharacterButtons,rt_charactersContent,true,false,new Vector3(0,-100,0),characterButtonsOffset,0.0f);

		ChangePlayer (0);
	}

	//change player
	public virtual void ChangePlayer(int id){
		if (player != null) {
			Destroy(player); //delete model of player if exist
		}

		id = Mathf.Clamp(id,0,characters.Length - 1); //получаем ид персонажа в массиве персонажей

		player = Instantiate (characters [id],Vector3.zero,Quaternion.identity) as GameObject; //спавним персонажа и помещаем ссылку на него в player
		player.transform.SetParent (playerHolder); //присоединяем модельку игрока к месту спавна для игрока
		player.transform.localPosition = Vector3.zero; //и обнуляем модельке позицию в пространстве child'а playerHolder

		//показываємо панельку редагування для теперешнього патона
		if (player.GetComponent<PlayerCustomization> () != null) {
			playerCustomizationPanel.gameObject.SetActive(true);
			playerCustomizationPanel.SetPlayerCustomization(player.GetComponent<PlayerCustomization>());
		}

		//чи ні
		else {
			playerCustomizationPanel.gameObject.SetActive(false);
		}
	}

	//ставим кнопки в правильній кількості всередині скрола
	private void SetRectArrayInsideRectAndScaleParentRect(GameObject[] rects,RectTransform parent,bool stretchVertical,bool stretchHorizontal,Vector3 startPos = new Vector3(),float vOffset = 0,float hOffset = 0){
		//отримуємо доступ до дімешнів скрола
		Vector2 parentNewSize = parent.sizeDelta;
		//виставляємо нам вертикальний розмір
		if(stretchVertical){
			parentNewSize.y = rects.Length * vOffset + vOffset;
		}
		//горизонтальний розмір
		if(stretchHorizontal){
			parentNewSize.x = rects.Length * hOffset + hOffset;
		}

		//применяем настройки для родителя кнопок
		parent.sizeDelta = parentNewSize;

		//спавненіе
		for(int i = 0; i < rects.Length; i++){
			
			//спавн кнопки
			GameObject go = Instantiate(rects [i],Vector3.zero,Quaternion.identity) as GameObject;
			
			//назначаем ему папу
			go.transform.SetParent(parent.transform);
			
			//obnulaem rotaciu
			go.GetComponent<RectTransform>().transform.localEulerAngles = Vector3.zero;
			
			//ставим nujnuj položaj
			go.GetComponent<RectTransform>().anchoredPosition = startPos;
			
			go.transform.localScale = new Vector3(1,1,1);
			
			go.transform.localPosition = startPos;
			startPos.y -= vOffset;
		}
	}

	void Update(){
		if (Input.GetKeyUp (KeyCode.M)) {
			Application.LoadLevel (0);
		}
	}

	void OnDisable(){
		PlayerPrefs.Save ();
	}
}
