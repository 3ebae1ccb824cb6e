/*
 * Sends HTTP GET requests or form POST requests from a singleton, running each one as a coroutine
 * and passing the final outcome to a callback. Every attempt builds fresh headers from uid, the
 * version code, the platform and customHeaders. A failed attempt is logged and retried after one
 * second, up to kRetryCount attempts in total. requestIndex goes up once per request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CookingTaskForce;

namespace CookingTaskForce {
		public class CTFNetwork : Singleton<CTFNetwork> {

				//재시도 횟수
				private static int kRetryCount = 5;

				//호출스택을 통한 디버깅을 위한 싱크 인덱스
				private int requestIndex;

				protected CTFNetwork() {}

				//스코어 전송을 위한 UID 셋팅
				public string uid;

				//요청 결과를 받는 콜백
				public delegate void Callback(bool success, string result);

				//요청마다 추가로 전달할 헤더
				public Dictionary<string, string> customHeaders;
			
				//HTTP Get을 요청하고 Return 값 리턴하기. 
				public void HttpGetRequest(string url, Callback callback) {
					StartCoroutine(HttpRequest(url, null, callback));
				}
			
				//POST방식ㅇ로 헤더전달한 후 폼으로 내용들을 포스팅함.
				public void HttpPostRequest(string url, Dictionary<string, string> fields, Callback callback) {
					WWWForm form = new WWWForm();
					// The argument to StartCoroutine is built before the coroutine increments
					// requestIndex, so the form carries the value from before this request.
					form.AddField("requestIndex", this.requestIndex);
					foreach (KeyValuePair<string, string> kv in fields) {
						form.AddField(kv.Key, kv.Value);
					}
					StartCoroutine(HttpRequest(url, form.data, callback));
				}
			
				//헤더전달시 Base64방식으로 전달.
				private string ToBase64String(string str) {
					byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
					return System.Convert.ToBase64String(bytes);
				}
			
				//코루틴으로 요청하고, 실패하면 1초 후 재시도한다.
				private IEnumerator HttpRequest(string url, byte[] postData, Callback callback) {				
						requestIndex++;
			
						int retry = 0;
						bool success = false;
						string result = string.Empty;
						// Example: if all five attempts fail, the callback gets false and the last
						// error text. The final wait of one second still runs before that call.
						while (retry < kRetryCount) {
								WWW www = new WWW(url, postData, MakeHeaders());
								yield return www;
								if (string.IsNullOrEmpty(www.error)) {
										success = true;
										result = www.text;
										break;
								} else {
										//실패 이유를 로그로 남긴다
										Debug.LogError(www.error);
										success = false;
										result = www.error;
								}
								retry++;
								yield return new WaitForSeconds(1);
						}
			
						if (callback != null) {
								callback(success, result);
						}
				}
			
				private Dictionary<string, string> MakeHeaders() {
						Dictionary<string, string> headers = new Dictionary<string, string>();
						if (uid != null) {
								// The uid is sent as UTF-8 bytes encoded in Base64. It is left out
								// while uid is null.
								headers["X-ctf-uid"] = ToBase64String(uid);
						}
						headers["X-ctf-version"] = CTFVersion.Instance.GetVersionCode().ToString();
						headers["X-ctf-platform"] = Application.platform.ToString();
						if (customHeaders != null) {
								foreach (KeyValuePair<string, string> kv in customHeaders) {
										// Add throws on a duplicate key, so customHeaders must not
										// reuse one of the three X-ctf names set above.
										headers.Add(kv.Key, kv.Value);
								}
						}
						
						return headers;
				}
		}
}
