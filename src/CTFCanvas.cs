using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  Canvas의 UI(로딩 화면)
/// </summary>
public class CTFCanvas : MonoBehaviour 
{
		private Image loading;
	
		private void Awake () {
				loading = transform.FindChild("Loading").GetComponent<Image>();
				loading.gameObject.SetActive(false);
		}
	
		private void Update () {
				if (loading.gameObject.activeInHierarchy) {
						// Spins clockwise one full turn per second, independent of frame rate, and
						// only while the image is shown.
						loading.transform.Rotate(Vector3.back * 360f * Time.deltaTime);
				}
		}

		/// <summary>
		/// Shows the loading animation.
		/// </summary>
		/// <param name="show">If set to <c>true</c> show.</param>
		public void ShowLoadingAnimation(bool show) {			
				if (show) {
						loading.gameObject.SetActive(true);
				} else {
						loading.gameObject.SetActive(false);
				}
		}
}
