/*
 * Uploads images either by HTTP POST or by FTP. The HTTP path sends a multipart form with a Basic
 * Authorization header from a coroutine on GameManager. On success it invokes the success
 * delegate, and on error it shows the localized "upload_fail" tip. The FTP path streams a local
 * file through FtpWebRequest async callbacks and queues the outcome on pendingMainThread, which
 * Update drains so the UI work runs on the main thread. The success delegate and file name are
 * single fields that each new upload overwrites.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

public class PicUpload : MonoBehaviour {
	
	public const string PNG_CONTENT_TYPE  = "image/png";
	public const string JPEG_CONTENT_TYPE = "image/jpeg";

	private string POSTURL;
	
	const string PARAMNAME = "file";
	
	private string account { get { return PlatformMetaData.Instance.picUploadAccount; } }
	private string passwd  { get { return PlatformMetaData.Instance.picUploadPasswd; } }
	
	private SystemDelegate.VoidDelegate OnUploadSuess;
	private string headerTemplate="Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
	private Queue<string> fileQueue = new Queue<string>();
	private string fileName = string.Empty;
	/// <summary>
	/// Locked because thread-pool callbacks add to it while Update removes from it.
	/// </summary>
	private readonly Queue<System.Action> pendingMainThread = new Queue<System.Action>();
	

	
	public static PicUpload Instance
	{
		get;
		private set;
	}
	
	void Awake ()
	{
		Instance = this;
	}

	void Update ()
	{
		// Each action is dequeued under the lock but run outside it, so an action may enqueue more
		// without blocking; the loop exits once the queue is empty.
		while (true)
		{
			System.Action action;
			lock (pendingMainThread)
			{
				if (pendingMainThread.Count == 0)
				{
					return;
				}
				action = pendingMainThread.Dequeue();
			}
			action();
		}
	}

	public void HttpUpload(string filename, string url, byte[] bytes, string contentType, SystemDelegate.VoidDelegate OnSuessFun = null)
	{
		OnUploadSuess = OnSuessFun;
		// The coroutine runs on GameManager rather than on this component.
		GameManager.GetInstance().StartCoroutine(UploadDelayFile(filename, url, bytes, contentType));
	}

	private IEnumerator UploadDelayFile(string filename, string url, byte[] bytes, string contentType)
	{
		Debug.Log("[PicUpload] UploadDelayFile Filename: " + filename + "---url--:" +url);

		WWWForm form = new WWWForm();
		form.AddField("filename", filename);
		// The form carries a "filename" text field plus the file bytes under the part name "file".
		form.AddBinaryData( PARAMNAME, bytes, filename, contentType);
		
		Dictionary<string, string> headers = form.headers;
		byte[] rawData = form.data;
		
		// Basic scheme: base64 of the ASCII string "account:passwd", added to the form's own
		// content-type headers.
		headers["Authorization"] = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(account + ":" + passwd));
		
		WWW www = new WWW(url, rawData, headers);
		Debug.Log("[PicUpload] PostData...");
		yield return www;
		
		Debug.Log("[PicUpload] PostData End");
		
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("[PicUpload] Upload fail");
			Debug.Log("error:" + www.error);
			BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("upload_fail"), true);
		}else
		{
			Debug.Log("[PicUpload] Upload success");
			if(OnUploadSuess != null)
			{
				OnUploadSuess();
			}
			
			Debug.Log(www.text);
		}
	}
	
	public void UploadFile(string filename, string ftpPath, SystemDelegate.VoidDelegate OnSuessFun = null)
	{
		OnUploadSuess = OnSuessFun;
		
		FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(ftpPath);
		ftpWebRequest.Credentials = new NetworkCredential(account, passwd);
		ftpWebRequest.KeepAlive = false;
		ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;
		ftpWebRequest.UseBinary = true;
		ftpWebRequest.UsePassive = true;
		
		// Stored in a field because EndGetStreamCallBack reads it to open the local file.
		this.fileName = filename;
		ftpWebRequest.BeginGetRequestStream(new AsyncCallback(EndGetStreamCallBack),ftpWebRequest);
	}
	
	private void EndGetStreamCallBack(IAsyncResult ar)
	{
		FtpWebRequest ftpWeb = (FtpWebRequest)ar.AsyncState;
		
		System.IO.Stream requestStream = ftpWeb.EndGetRequestStream(ar);

		FileStream fs = File.Open(fileName,FileMode.Open);
		byte[] fileBuffer = new byte[2048];
		
		
		while (true)
		{
			// Copies in 2048-byte chunks until Read returns 0 at end of file.
			int s = fs.Read(fileBuffer,0,fileBuffer.Length);
			
			if (s == 0)
			{
				break;
			}
			
			requestStream.Write(fileBuffer,0,s);
		}
		requestStream.Close();
		fs.Close();
		// The response is requested only after the request stream has been closed.
		ftpWeb.BeginGetResponse(new AsyncCallback(EndGetResponseCallBack),ftpWeb);
	}
	
	private void EndGetResponseCallBack(IAsyncResult ar)
	{
		FtpWebRequest ftpWeb = (FtpWebRequest)ar.AsyncState;
		FtpWebResponse response = null;
		try
		{
			// A WebException leaves response null, which counts as failure below.
			response = (FtpWebResponse)ftpWeb.EndGetResponse(ar);
		}
		catch (WebException)
		{
		}
		bool succeeded = ar.IsCompleted && response != null;
		// Captured now so the queued action uses the delegate current when the response arrived.
		SystemDelegate.VoidDelegate onSuccess = OnUploadSuess;
		
		// This runs on a thread-pool thread, so the result is handled in Update on the main thread.
		lock (pendingMainThread)
		{
			pendingMainThread.Enqueue(delegate()
			{
				if (succeeded)
				{
					if (onSuccess != null)
					{
						onSuccess();
					}
				}else
				{
					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("upload_fail"), true);
				}
			});
		}
			
	}

	
}
