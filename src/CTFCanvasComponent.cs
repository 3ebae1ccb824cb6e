using UnityEngine;

/// <summary>
///  CTF Canvas를 붙이기 위한 Script
/// </summary>
[AddComponentMenu("CTF/Canvas")]
public class CTFCanvasComponent : MonoBehaviour {

		/// <summary>
		/// 사용할 Canvas의 원본
		/// </summary>
		public CTFCanvas	prefab;

		/// <summary>
		/// 버전 보일지
		/// </summary>
		public bool		showVersion = true;

		/// <summary>
		/// 로그 창 보일지
		/// </summary>
		public bool		showLog = true;

		private void Awake () {
				// Runs in Awake, passing the inspector flags for the version and log panels.
				CTF.AttachCanvas(prefab, showVersion, showLog);
		}
}
