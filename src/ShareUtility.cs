/*
 * Thin wrappers that forward image-sharing requests to the Android plugin object held by
 * PublishChannelHandler. For the Java side they turn the isSession flag into 1 or 0.
 */
using UnityEngine;

public class ShareUtility {

	public void SendImageMessageWithData(bool isSession, byte[] imgData, string descrption) {
        // Only this call passes a fourth argument, an empty string.
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SendImageMessageWithData", new object[] {
            isSession ? 1 : 0, imgData, descrption, string.Empty });
	}
	
	public void SendImageMessageWithUrl(bool isSession, string url, string descrption) {
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SendImageMessageWithUrl", new object[] { 
            isSession ? 1 : 0, url, descrption });
	}
	
	public void SendImageMessageWithPath(bool isSession, string path, string descrption) {
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("SendImageMessageWithPath", new object[] { isSession ? 1 : 0, path, descrption });
    }
	
	public void ShareImageMessageToWX(bool isSession, byte[] imgData, string descrption) {
        PublishChannelHandler.Singleton.AnrdoidPlguinInstance.Call("ShareImageToWx", new object[] { isSession ? 1 : 0, imgData, descrption });
	}
}
