/*
 * Opens a native image picker through an IPicker and passes the outcome on as events. Unimgpicker
 * forwards Show to its picker, which here is the Android one that calls a static Java method.
 * Results come back as calls to OnComplete or OnFailure, which raise Completed or Failed.
 * PickerUnsupported logs an error and sends OnFailure to a GameObject named "Unimgpicker".
 */
using UnityEngine;

namespace Kakera
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public class Unimgpicker : MonoBehaviour {
		public delegate void ErrorDelegate(string message);
		public delegate void ImageDelegate(string path);

		IPicker picker = new PickerAndroid();

		public void Show(string title, string outputFileName, int maxSize) {
			picker.Show (title, outputFileName, maxSize);
		}

		public event ImageDelegate Completed;
		void OnComplete(string path) {
			if (Completed != null) {
				Completed(path);
			}
		}

		public event ErrorDelegate Failed;
		/// <summary>
		/// PickerUnsupported reaches this method by name through SendMessage, so renaming it breaks
		/// that path.
		/// </summary>
		void OnFailure(string message) {
			if (Failed != null) {
				Failed(message);
			}
		}
	}

	internal interface IPicker {
		void Show(string title, string outputFileName, int maxSize);
	}

	internal class PickerAndroid : IPicker {
		static readonly string PickerClass = "com.kakeragames.unimgpicker.Picker";

		public void Show(string title, string outputFileName, int maxSize) {
			using (var picker = new AndroidJavaClass(PickerClass)) {
				picker.CallStatic ("show", title, outputFileName, maxSize);
			}
		}
	}

	internal class PickerUnsupported : IPicker {
		public void Show(string title, string outputFileName, int maxSize) {
			string msg = "Unimgpicker is not supported on this platform.";
			Debug.LogError(msg);

			var inst = GameObject.Find("Unimgpicker");
			if (inst != null) {
				inst.SendMessage("OnFailure", msg);
			}
		}
	}
}
