using UnityEngine;
namespace Kakera
{
	public class Rotator : MonoBehaviour
	{
		[SerializeField] private Vector3 rotationVector;

		// Update is called once per frame
		private void Update () {
			// rotationVector is in degrees per second; deltaTime keeps the speed independent of
			// frame rate.
			transform.Rotate (rotationVector * Time.deltaTime);
		}
	}
}
