/*
 * Writes the CTFVersion version string into the label once, at Start.
 */
using UnityEngine;
using CookingTaskForce;

public class VersionPanel : MonoBehaviour {
		public UILabel	labelVersion;

		private void Start () {
				labelVersion.text = Singleton<CTFVersion>.Instance.GetVersionString();
		}
}
