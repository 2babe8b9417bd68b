/*
 * A nested serializable controller owns the current weapon instance. It spawns the default weapon
 * into a socket, fires it, and swaps in the next weapon from an ordered list once a randomly
 * accumulated score passes a threshold that grows after each upgrade. Listeners on onGunChange are
 * told of each swap.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class GunControllerClass : MonoBehaviour {

	[Serializable]
	public class GunCtrl {
		[SerializeField] private Weapon DefaultGun;
		[SerializeField] private Weapon[] Guns;
		[SerializeField] private int shotTargetsNewGunScore = 25;
		[SerializeField] private int shotTargetMultiplyer = 2;
		private int GunUpgradesCount;

		[SerializeField] private Transform GunSocket;
		private Weapon Gun;


		public delegate void OnGunChange();
		public OnGunChange onGunChange;


		public GameObject GetGun () {
			return Gun.gameObject;
		}

		public Weapon SetGun {
			set {
				// Assigning a gun destroys the previous instance, so other holders of its
				// reference see a destroyed object. The new gun is reparented and zeroed so it
				// sits exactly at the socket.
				if ( Gun != null )
					UnityEngine.Object.Destroy ( Gun.gameObject );

				Gun = value;
				Gun.transform.parent = GunSocket;
				Gun.transform.localPosition = Vector3.zero;
				Gun.transform.localEulerAngles = Vector3.zero;
			}

		}


		public void CreateGun () {
			if ( Gun == null && GunSocket != null ) {
				SetGun = UnityEngine.Object.Instantiate ( DefaultGun.gameObject ).GetComponent <Weapon> ();
			}
		}

		public void Shoot () {
			if ( GunSocket != null )
				Gun.Fire ();
		}

		private int shotTargetsSaver;
		public void UpgradeGun () {
			// The int overload of Random.Range excludes its max, so each call adds 1 to 3 points.
			// With the defaults, upgrades need 25, then 50, then 100 points, and they stop once
			// every entry in Guns is used.
			shotTargetsSaver += UnityEngine.Random.Range ( 1, 4 );
			if ( shotTargetsSaver >= shotTargetsNewGunScore && GunUpgradesCount < Guns.Length ) {
				SetGun = UnityEngine.Object.Instantiate ( Guns [ GunUpgradesCount ].gameObject ).GetComponent<Weapon> ();
				shotTargetsSaver = 0;
				shotTargetsNewGunScore *= shotTargetMultiplyer;
				GunUpgradesCount++;

				if ( onGunChange != null )
					onGunChange.Invoke ();
			}
		}
	}

}
