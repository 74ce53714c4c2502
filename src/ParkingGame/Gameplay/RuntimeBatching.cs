using UnityEngine;

namespace ParkingGame.Gameplay{
	public class RuntimeBatching : MonoBehaviour {
		
		// Use this for initialization
		void Start () {
			// Static batching of this object's children at runtime; batched meshes should not be
			// moved afterwards.
			StaticBatchingUtility.Combine (gameObject);
		}
		
	}
}
