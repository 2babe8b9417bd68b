using UnityEngine;

public class CustomObject : MonoBehaviour{

	/// <summary>
	/// Generic Class to all customizeble objects (can set gameobject and color)_
	/// </summary>
	[System.Serializable]
	public class CustomizebleObject{
		/// <summary>
		/// Socket, where are spawning gameobject
		/// </summary>
		[SerializeField] Transform socket;

		/// <summary>
		/// Object where store refference to instantiated object
		/// </summary>
		[SerializeField] GameObject currentObject; //ссылка на текущий установленный объект

		/// <summary>
		/// Array of possible objects for setting
		/// </summary>
		[SerializeField] GameObject[] possibleObjects;

		/// <summary>
		/// The current object identifier.
		/// </summary>
		int currentObjectId;

		/// <summary>
		/// The current object color
		/// </summary>
		Color currentColor;

		public virtual int CurrentObjectId{
			get{return currentObjectId;}
		}

		/// <summary>
		/// Sets the color.
		/// </summary>
		/// <param name="color">Color.</param>
		public virtual void SetColor(Color color){
			if (currentObject == null) {
				return;
			}

			Renderer r = (currentObject.GetComponent<Renderer>() == null ? currentObject.GetComponentInChildren<Renderer>() == null ? null : currentObject.GetComponentInChildren<Renderer>() : currentObject.GetComponent<Renderer>());

			if (r != null) {
				r.sharedMaterial.color = color;
			}

			currentColor = color;
		}

		//method that returns current color of object

		/// <summary>
		/// Gets the color.
		/// </summary>
		/// <returns>The color.</returns>
		public virtual Color GetColor(){
			return currentColor;
		}

		//method that changes object
		/// <summary>
		/// Sets the Object's Gameobject.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public virtual void ChangeObject(int id){
			//удаление текущего
			if (currentObject != null)
				Destroy (currentObject);
			
			currentObject = null;
			
			id = Mathf.Clamp (id, 0, possibleObjects.Length - 1);
			
			if(id >= 0 && possibleObjects[id] != null && socket != null)
			{
				currentObject = Instantiate(possibleObjects[id], socket.position, socket.rotation) as GameObject;
				currentObject.transform.parent = socket;
			}
			
			currentObjectId = id;
		}
	}
}
