/*
 * Static helpers for Android toasts and dialogs, one-shot exception reporting, and building mailto
 * links for feedback.
 */
using System;
using System.IO;
using UnityEngine;

public class FeatureManager : MonoBehaviour {

	/// <summary>
	/// Cleared on the first handleException call, so later exceptions in the same run show no toast
	/// and send nothing.
	/// </summary>
	public static bool exceptionFlag = true;

	public FeatureManager(){}

	public static void showToast(string message){
		AndroidToast.ShowToastNotification(message);
	}

	public static void showMessage(string title, string message){
		AndroidMessage.Create(title, message);
	}

	public static void handleException(string s){
		if(exceptionFlag){
			exceptionFlag = false;
			AndroidToast.ShowToastNotification("An exception has been encountered. Please help us resolve it by sending the mail.",5);
			SendEmail(s);
		}
	}

	/// <summary>
	/// Type 1 builds a suggestion mail with version and device info. Type 2 builds an issue report
	/// that adds graphics, memory and processor details. Any other value opens the mail client with
	/// an empty subject and body.
	/// </summary>
	public static void SendEmail(int type){
		string mail_id = "support@peldano.in";
		string subject = string.Empty;
		string body = string.Empty;

		if(type == 1){
			subject = MyEscapeURL("Suggestions for Indonesian Train Simulator");
			body = MyEscapeURL("Game Version: " + AdScript.version + "\n" + 
			                   "Device Model: " + SystemInfo.deviceModel + "\n" + 
			                   "Device OS: " + SystemInfo.operatingSystem + "\n\n\n\n\n\n");
		}
		
		if(type == 2){
			subject = MyEscapeURL("Reporting Issue in Indonesian Train Simulator");
			body = MyEscapeURL("Game Version: " + AdScript.version + "\n" +
			                   "Device Model: " + SystemInfo.deviceModel + "\n" +
			                   "Device OS: " + SystemInfo.operatingSystem + "\n" +
			                   "Graphics Device Name: " + SystemInfo.graphicsDeviceName + "\n" +
			                   "Graphics Memory Size: " + SystemInfo.graphicsMemorySize + "\n" +
			                   "System Memory Size: " + SystemInfo.systemMemorySize + "\n" +
			                   "Processor Type: " + SystemInfo.processorType + "\n\n\n\n\n\n");
		}
		// Open up the client and send a default email
		Application.OpenURL("mailto:" + mail_id + "?subject=" + subject + "&body=" + body );
		
	}

	public static void SendEmail(string s){
	}

	public static string MyEscapeURL(string url)
	{
		string result = WWW.EscapeURL(url);
		result = result.Replace("+", "%20");  //This is the bit that fixes it
		return result;
	}
}
