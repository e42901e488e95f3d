/*
 * Downloads zipped asset-bundle patches through a hand-built HTTP/1.1 request on a raw socket,
 * with Range resume and 302 redirect handling, unzips them into the persistent bundle folder, and
 * loads or unloads the resulting asset bundles. Each public call stores one listener object and
 * method name, and the routines report completion or failure to that pair through SendMessage,
 * with progress sent as onPatchDownloadProgress. DownloadBundle uses the coroutine path that
 * streams the body to disk and then unzips the file. The thread-pool path keeps the body in
 * memory, saves partial data on failure for a later Range request, unzips from memory, and clones
 * a failed request into a static field so the retry popup can restart it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class AssetBundleMgr : SingletonMono<AssetBundleMgr>
{
	/// <summary>
	/// Bundles in the order they were added; Load searches them in this order, and LoadRoutine
	/// fills the last entry.
	/// </summary>
	private List<AssetBundleInfo> assetBundleInfoList_ = new List<AssetBundleInfo>();

	/// <summary>
	/// Static copy of the last failed request, set only in DownloadRoutine_New; RetryGet reuses it.
	/// </summary>
	private static WWWData data_;

	/// <summary>
	/// Callback target shared by every routine; each public entry point overwrites it, so
	/// overlapping requests all report to whichever listener was set last.
	/// </summary>
	private GameObject eventListener_;

	/// <summary>
	/// Name of the method invoked on eventListener_ when a routine finishes; the message argument
	/// is empty on success and a failure reason or error text otherwise.
	/// </summary>
	private string methodName_;

	private void Start()
	{
		// Clears Unity's cache when this object starts; files already extracted under the bundle
		// folder are not touched by this call.
		Caching.CleanCache();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Releases every loaded bundle when this object is destroyed.
		Unload();
	}

	private void onRetry()
	{
		// Called by name from the retry popup; the 0.1 s delay runs RetryGet on a later frame.
		base.Invoke("RetryGet", 0.1f);
	}

	private void RetryGet()
	{
		// Clears the failure flag so the restarted routine begins clean, and resets the listener's
		// progress display to 0.
		data_.failed = false;
		eventListener_.SendMessage("onPatchDownloadProgress", 0f, SendMessageOptions.DontRequireReceiver);
		DownloadRoutine(data_);
	}

	public static bool IsTryAgain(Exception e)
	{
		// Only socket errors count as transient; any other base exception returns false.
		if (e.GetBaseException().GetType() != typeof(SocketException))
		{
			return false;
		}
		SocketException ex = (SocketException)e.GetBaseException();
		Debug.Log((SocketError)ex.ErrorCode);
		// Only these listed error codes are treated as worth retrying; the callers wait 0.1 s and
		// retry at most four times before failing.
		if (ex.ErrorCode == 11002 || ex.ErrorCode == 10035 || ex.ErrorCode == 997 || ex.ErrorCode == 10055)
		{
			return true;
		}
		return false;
	}

	public static bool IsDiskFull(Exception e)
	{
		// Detects a full disk by searching the exception text rather than its type.
		return e.ToString().Contains("Disk full");
	}

	public static long GetFileSize(string filename)
	{
		long result = 0L;
		// A missing file reports size 0, which makes callers start a download from the first byte.
		if (File.Exists(filename))
		{
			using (FileStream fileStream = File.OpenRead(filename))
			{
				result = fileStream.Length;
				fileStream.Close();
			}
		}
		return result;
	}

	private byte[] _ReadTempFile(string path)
	{
		// No saved partial download, so the caller starts without a Range header.
		if (!File.Exists(path))
		{
			return null;
		}
		using (FileStream fileStream = new FileStream(path, FileMode.Open))
		{
			byte[] array = new byte[fileStream.Length];
			IAsyncResult asyncResult = fileStream.BeginRead(array, 0, (int)fileStream.Length, null, default(object));
			if (asyncResult.AsyncWaitHandle.WaitOne())
			{
				// A short read discards the buffer, and the download then restarts from byte 0.
				if (fileStream.EndRead(asyncResult) != fileStream.Length)
				{
					array = null;
				}
			}
			else
			{
				array = null;
			}
			asyncResult.AsyncWaitHandle.Close();
			fileStream.Close();
			return array;
		}
	}

	/// <summary>
	/// Runs on a thread-pool thread and talks to the coroutine only through the ref arguments:
	/// bodyBuff holds saved bytes plus new bytes, progress is polled every frame, isDone ends the
	/// wait, and error keeps the last exception. The outer loop repeats only when a 302 jumps to
	/// retry_download; a complete read breaks out with the whole file in bodyBuff, and any failure
	/// saves the received bytes to path and breaks.
	/// </summary>
	private void _DownloadRoutineImpl(WWWData data, string path, ref byte[] bodyBuff, ref float progress, ref bool isDone, ref Exception error)
	{
        // Forces a .zip extension and adds a random query value so every request URL is distinct.
        var uri = new Uri(Path.ChangeExtension(data.url, "zip") + "?t=" + CommonUtil.GetRandomInt());

		// Bytes saved by an earlier failed attempt; their length becomes the Range start, so only
		// the rest is requested.
		bodyBuff = _ReadTempFile(path);
		// 범위 지정 요청
		var bodyBufferLength = bodyBuff != null ? bodyBuff.Length : 0;
		// Remembers the starting length so the failure handler rewrites the file only when this
		// attempt actually added bytes.
		var prevLength = bodyBufferLength;
		int contentLength = 0;
		float length = 0f;
		// Connect, send and every read each wait at most this long; a timeout throws and ends the
		// attempt as failed.
		var connectTimeoutMilliseconds = 1000;
		while (true)
		{
			var reqHeader =
				string.Format(
					"GET {0} HTTP/1.1\r\n" + "Host: {1}\r\n" + "User-Agent: Monster\r\n" + "Cache-Control: no-cache\r\n" + "{2}" + "Connection: close\r\n\r\n"
					, uri.PathAndQuery, uri.Host, bodyBufferLength == 0 ? string.Empty : "Range: bytes=" + bodyBufferLength + "-\r\n");
			Debug.Log(reqHeader);
			Socket socket = null;
			IAsyncResult connectResult = null;
			data.failed = false;
			try
			{
				socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 10000);
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 10000);
				connectResult = socket.BeginConnect(uri.Host, uri.Port, null, null);
				// Waits on the async connect so a host that does not answer fails after one second
				// instead of blocking the thread.
				if (connectResult.AsyncWaitHandle.WaitOne(connectTimeoutMilliseconds))
				{
					socket.EndConnect(connectResult);
					connectResult.AsyncWaitHandle.Close();
					connectResult = null;
				}
				else
				{
					throw new Exception(string.Format("Failed to connect to {0}", data.url));
				}
				var reqHeaderBytes = Encoding.UTF8.GetBytes(reqHeader);
				NetworkStream stream = null;
				try
				{
					stream = new NetworkStream(socket);
					connectResult = stream.BeginWrite(reqHeaderBytes, 0, reqHeaderBytes.Length, null, null);
					if (connectResult.AsyncWaitHandle.WaitOne(connectTimeoutMilliseconds))
					{
						stream.EndWrite(connectResult);
						connectResult.AsyncWaitHandle.Close();
						connectResult = null;
					}
					else
					{
						throw new Exception(string.Format("Failed to send request to {0}", data.url));
					}
					// The response header is read one byte at a time out of this buffer until
					// CRLFCRLF; bytes after the header in the same read already belong to the
					// body.
					var buffer = new byte[81920];
					int read;
					StringBuilder responseHeaderBuilder = new StringBuilder();
					var isReadBodyBuff = false;
					while (true)
					{
						connectResult = stream.BeginRead(buffer, 0, buffer.Length, null, null);
						if (connectResult.AsyncWaitHandle.WaitOne(connectTimeoutMilliseconds))
						{
							read = stream.EndRead(connectResult);
							connectResult.AsyncWaitHandle.Close();
							connectResult = null;
							// A read of zero means the server closed the connection, which this
							// request asks for with Connection: close, so the body is taken as
							// complete.
							if (read <= 0)
							{
								break;
							}
							if (!isReadBodyBuff)
							{
								// 헤더 파싱 및 필요 없는 데이터 버리기
								for (int i = 0; i < read; i++)
								{
									responseHeaderBuilder.Append((char)buffer[i]);
									// Header ends when the last four characters appended are CR LF
									// CR LF.
									if (responseHeaderBuilder.Length >= 4 && responseHeaderBuilder[responseHeaderBuilder.Length - 4] == '\r' &&
										responseHeaderBuilder[responseHeaderBuilder.Length - 3] == '\n' && responseHeaderBuilder[responseHeaderBuilder.Length - 2] == '\r' &&
										responseHeaderBuilder[responseHeaderBuilder.Length - 1] == '\n')
									{
										var responseHeader = responseHeaderBuilder.ToString();
										Debug.Log(responseHeader);
										// 리다이렉션
										if (responseHeader.Contains("302 Found"))
										{
											// Takes the text after "Location: " that begins with h
											// up to the end of that line; the next pass of the
											// outer loop requests this URI.
											var ppt = new Regex("(?<=Location:\\s)h.*", RegexOptions.IgnoreCase);
											var location = ppt.Match(responseHeader).Value;
											Debug.Log(string.Format("REDIRECT : {0}", location));
											uri = new Uri(location);
											connectResult = null;
											buffer = null;
											stream.Close();
											stream.Dispose();
											stream = null;
											// Jumps to the label at the end of the outer try, so
											// the finally closes the socket and the while loop
											// sends a new request to the redirected URI.
											goto retry_download;
										}
										else if (responseHeader.Contains("zip"))
										{
											var ppt = new Regex("(?<=Content-Length:\\s)\\d+", RegexOptions.IgnoreCase);
											// The Content-Length covers only the requested range;
											// the buffer grows to saved bytes plus this count.
											// Example: 4000 saved bytes and a Content-Length of
											// 6000 give length 10000 and a 10000-byte buffer.
											contentLength = int.Parse(ppt.Match(responseHeader).Value);
											length = (contentLength + bodyBufferLength);
											if (bodyBuff != null)
												Array.Resize(ref bodyBuff, bodyBufferLength + contentLength);
											else
												bodyBuff = new byte[contentLength];
											// Copies any body bytes that came in the same read as
											// the header. Continuing the example, 500 trailing
											// bytes raise the count to 4500 and progress to 0.45.
											if (i < read - 1)
											{
												var bodyBuffLen = read - (i + 1);
												Array.Copy(buffer, i + 1, bodyBuff, bodyBufferLength, bodyBuffLen);
												bodyBufferLength = bodyBufferLength + bodyBuffLen;
												progress = bodyBufferLength / length;
											}
											isReadBodyBuff = true;
											break;
										}
										else if (responseHeader.Contains("416 Request"))
										{
											// The server refused the range, so the saved partial
											// file is removed and the next attempt asks for the
											// whole file.
											if (File.Exists(path))
											{
												File.Delete(path);
											}
											throw new Exception("HTTP Error : 416 Requested Range Not Satisfiable");
										}
										else
										{
											throw new Exception(string.Format("Failed to parse header \n{0}", responseHeader));
										}
									}
								}
							}
							else
							{
								// Later reads go straight after the bytes already held; the buffer
								// was sized from Content-Length, so the server's byte count
								// decides whether this copy fits.
								Array.Copy(buffer, 0, bodyBuff, bodyBufferLength, read);
								bodyBufferLength = bodyBufferLength + read;
								progress = bodyBufferLength / length;
							}
						}
						else
						{
							throw new Exception(string.Format("Failed to receive reponse from {0}", data.url));
						}
					}
					break;
				}
				catch (Exception ex)
				{
					// Rethrows to the outer catch, which records the error and saves partial data,
					// after the finally closes the stream.
					throw ex;
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
						stream.Dispose();
						stream = null;
					}
				}
				retry_download:;
			}
			catch (Exception ex2)
			{
				error = ex2;
				Debug.LogError(ex2);
				data.failed = true;
				FileStream fileStream2 = null;
				try
				{
					// Saves the partial body only when this attempt received new bytes, so the
					// next call can resume it through a Range request.
					if (bodyBuff != null && bodyBufferLength > prevLength)
					{
						if (File.Exists(path))
						{
							File.Delete(path);
						}
						fileStream2 = new FileStream(path, FileMode.Create);
						IAsyncResult asyncResult = fileStream2.BeginWrite(bodyBuff, 0, bodyBufferLength, null, default(object));
						if (asyncResult.AsyncWaitHandle.WaitOne())
						{
							fileStream2.EndWrite(asyncResult);
							asyncResult.AsyncWaitHandle.Close();
							asyncResult = null;
						}
						fileStream2.Flush();
						fileStream2.Close();
						fileStream2.Dispose();
						fileStream2 = null;
					}
				}
				catch (Exception ex3)
				{
					// Marks the failure as a full disk, which DownloadRoutine_New turns into the
					// quit popup instead of the retry popup; the partial file is removed.
					if (IsDiskFull(ex3))
					{
						data.failedReason = 2;
					}
					Debug.LogError(ex3);
					if (fileStream2 != null)
					{
						fileStream2.Close();
						fileStream2.Dispose();
					}
					if (File.Exists(path))
					{
						File.Delete(path);
					}
				}
				// A failed attempt hands back no buffer; the caller checks data.failed, not
				// bodyBuff.
				bodyBuff = null;
				break;
			}
			finally
			{
				if (connectResult != null)
				{
					connectResult.AsyncWaitHandle.Close();
				}
				connectResult = null;
				if (socket != null)
				{
					if (socket.Connected)
					{
						socket.Shutdown(SocketShutdown.Both);
						socket.Disconnect(false);
						socket.Close();
					}
					socket = null;
				}
				// Runs after every pass, including the one that ends in a redirect, and signals
				// the polling coroutine.
				isDone = true;
			}
		}
	}

	/// <summary>
	/// Extracts every entry of an in-memory zip into the folder of file, overwriting existing
	/// files. Copy work is time-sliced: the coroutine yields once more than 300 ms have passed
	/// since the last yield, and once after each entry.
	/// </summary>
	private static IEnumerator Unzip_New(string file, WWWData data, byte[] buffers)
	{
		MemoryStream ms = null;
		ZipInputStream fileStream = null;
		ZipEntry ent = null;
		try
		{
			ms = new MemoryStream(buffers);
			fileStream = new ZipInputStream(ms);
			ent = fileStream.GetNextEntry();
		}
		catch (Exception ex)
		{
			// Reporting through the crash plugin, marking the request failed, and closing whatever
			// was opened happen before the coroutine stops, so nothing is extracted.
			Plugins.thirdparty.CrittercismLogHandledException(ex);
			Debug.LogError(ex);
			data.failed = true;
			if (fileStream != null)
			{
				if (ent != null)
				{
					fileStream.CloseEntry();
					ent = null;
				}
				fileStream.Close();
				fileStream.Dispose();
				fileStream = null;
			}
			if (ms != null)
			{
				ms.Close();
				ms.Dispose();
				ms = null;
			}
			yield break;
		}
		FileStream fs = null;
		var temp = new byte[81920];
		while (ent != null)
		{
			string dirPath = Path.GetDirectoryName(file);
			// Entry names are joined to the archive's directory as they stand, with no subfolders
			// created.
			var fileName = dirPath + "/" + ent.Name;
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}
			var now = DateTime.Now;
			int size;
			using (var stream = File.Create(fileName))
			{
				fs = stream;
				Array.Clear(temp, 0, temp.Length);
				while (true)
				{
					try
					{
						size = fileStream.Read(temp, 0, temp.Length);
						if (size > 0)
						{
							fs.Write(temp, 0, size);
						}
						else
						{
							break;
						}
					}
					catch (Exception ex)
					{
						Plugins.thirdparty.CrittercismLogHandledException(ex);
						Debug.LogError(ex);
						// A full disk sets reason 2 without setting failed; any other error sets
						// failed. In both cases the half-written entry is deleted and extraction
						// moves on to the next entry.
						if (IsDiskFull(ex))
						{
							data.failedReason = 2;
						}
						else
						{
							data.failed = true;
						}
						if (fs != null)
						{
							fs.Close();
							fs.Dispose();
							fs = null;
						}
						if (File.Exists(fileName))
						{
							File.Delete(fileName);
						}
						break;
					}
					var nt = DateTime.Now;
					if ((nt - now).TotalMilliseconds > 300.0)
					{
						now = nt;
						yield return null;
					}
				}
				if (fs != null)
				{
					fs.Flush();
					fs.Close();
				}
			}
			fs = null;
			ent = fileStream.GetNextEntry();
			yield return null;
		}
		if (fs != null)
		{
			fs.Close();
			fs.Dispose();
			fs = null;
		}
		if (fileStream != null)
		{
			if (ent != null)
			{
				fileStream.CloseEntry();
				ent = null;
			}
			fileStream.Close();
			fileStream.Dispose();
			fileStream = null;
		}
		if (ms != null)
		{
			ms.Close();
			ms.Dispose();
			ms = null;
		}
	}

	/// <summary>
	/// Runs the download on the thread pool and polls the captured locals each frame to send
	/// progress. A new attempt is made only while data.failedReason equals 1, up to four attempts.
	/// On success it unzips from memory and calls the listener; on failure it stores a clone of
	/// data and shows a quit or retry popup.
	/// </summary>
	private IEnumerator DownloadRoutine_New(WWWData data)
	{
		// Example: url ".../a.unity3d" with subdir "x/" gives
		// "<persistentDataPath>/bundle/x/a.zip"; subdir is appended as is, with no separator
		// added.
		var filename = Path.ChangeExtension(Path.GetFileName(data.url), "zip");
		var outputFilePath = GetBundleLocalPath();
		if (!string.IsNullOrEmpty(data.successMethod))
		{
			outputFilePath += data.successMethod;
		}
		outputFilePath += filename;
		var retry = 3;
		byte[] buff = null;
		Exception exception = null;
		bool isDone;
		float progress;
		do
		{
			buff = null;
			isDone = false;
			progress = 0f;
			// The lambda captures these locals, so the ref arguments write into storage that this
			// coroutine reads on the main thread.
			ThreadPool.QueueUserWorkItem((_) =>
			{
				_DownloadRoutineImpl(data, outputFilePath, ref buff, ref progress, ref isDone, ref exception);
			});
			do
			{
				yield return null;
				eventListener_.SendMessage("onPatchDownloadProgress",
					progress, SendMessageOptions.DontRequireReceiver);
			} while (!isDone);
			// Stops after one attempt unless failedReason is 1.
			if (data.failedReason != 1)
			{
				break;
			}
		} while (retry-- > 0);
		yield return null;
		if (!data.failed)
		{
			yield return StartCoroutine(Unzip_New(outputFilePath, data, buff));
		}
		else
		{
			if (exception != null)
			{
				Plugins.thirdparty.CrittercismLogHandledException(exception);
			}
		}
		if (!data.failed)
		{
			eventListener_.SendMessage(methodName_, string.Empty, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// The clone lets onRetry run the request again after the listener answers the popup.
			data_ = (WWWData)data.Clone();
			if (data.failedReason == 2)
			{
				// Reason 2 comes from a full disk, so only a quit option is offered; other
				// failures offer retry or return to the title.
				PopupUI.instance.ShowOk(Localization.LocalizeStatic("PATCH7"), gameObject, "Quit");
			}
			else
			{
				PopupUI.instance.ShowOkCancel(Localization.LocalizeStatic("PATCH4"), gameObject, "onRetry", "LoadTitle");
			}
		}
	}


	private Coroutine DownloadRoutine(WWWData data)
	{
		return StartCoroutine(DownloadRoutine_Old(data));
	}

	/// <summary>
	/// Coroutine download that writes the body straight to disk: it resumes from the file's size
	/// minus a margin, reads the header one character at a time, follows 302 redirects, streams the
	/// body, and unzips. The do-while allows up to four attempts; a full disk sets retryCount to 0
	/// so no attempt follows. It ends by calling the listener method with an empty string, or with
	/// failedReason as text.
	/// </summary>
	private IEnumerator DownloadRoutine_Old(WWWData data)
	{
		int retryCount = 3;
		// Number of body-loop iterations between frame yields. Example: a target of 30 fps gives
		// 120; a result of zero or less, such as from a negative frame rate, falls back to 20.
		int yieldInterval = 3600 / UnityEngine.Application.targetFrameRate;
		if (yieldInterval <= 0)
		{
			yieldInterval = 20;
		}
		var filename = Path.ChangeExtension(Path.GetFileName(data.url), "zip");
		var outputFilePath = GetBundleLocalPath();
		if (!string.IsNullOrEmpty(data.successMethod))
		{
			outputFilePath += data.successMethod;
		}
		outputFilePath += filename;

		FileStream fileStream = null;
		var useTimeoutMilliseconds = 1500L;
		do
		{
			var uri = new Uri(Path.ChangeExtension(data.url, "zip") + "?t=" + CommonUtil.GetRandomInt());
			var host = uri.Host;
			var port = uri.Port;
		retry_download:
			var startPosition = GetFileSize(outputFilePath);
			if (startPosition <= useTimeoutMilliseconds)
			{
				startPosition = 0L;
			}
			else
			{
				startPosition -= useTimeoutMilliseconds;
			}
			// RANGE REQUEST
			var requestString =
				string.Format(
					"GET {0} HTTP/1.1\r\n" +
					"Host: {1}\r\n" +
					"User-Agent: Monster\r\n" +
					"Cache-Control: no-cache\r\n" +
					"{2}" +
					"Connection: close\r\n\r\n"
					, uri.PathAndQuery, uri.Host, startPosition == 0 ? string.Empty : "Range: bytes=" + startPosition + "-\r\n")
					;
			Debug.Log(requestString);
			var contentLength = 0;
			var delayCount = 0;
			Socket socket = null;
			NetworkStream stream = null;
			data.failed = false;
			try
			{
				socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 10000);
				socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 10000);
				// Blocking connect with no separate timeout; any failure jumps to close_connection
				// and counts as a failed attempt.
				socket.Connect(host, port);
				stream = new NetworkStream(socket);
			}
			catch (Exception ex)
			{
				Plugins.thirdparty.CrittercismLogHandledException(ex);
				Debug.Log(ex);
				data.failed = true;
				goto close_connection;
			}
			var command = Encoding.UTF8.GetBytes(requestString);
			try
			{
				stream.Write(command, 0, command.Length);
			}
			catch (Exception ex)
			{
				Plugins.thirdparty.CrittercismLogHandledException(ex);
				Debug.Log(ex);
				data.failed = true;
				goto close_connection;
			}
			// The header is read as UTF-8 characters, one per call, from the same stream the body
			// is read from afterwards.
			var br = new BinaryReader(stream, Encoding.UTF8);
			var retstr = string.Empty;
			var readPosition = 0;
			delayCount = 0;
			var isDelay = false;
			string str;
			char ch;
		repeat_read:
			str = string.Empty;
			ch = '\0';
			delayCount = 0;
			// Reads one header line up to CR; a transient socket error waits 0.1 s, at most four
			// times per line, before the attempt fails. It yields every 15 characters.
			while (true)
			{
				try
				{
					readPosition++;
					ch = br.ReadChar();
					isDelay = false;
				}
				catch (Exception ex)
				{
					Plugins.thirdparty.CrittercismLogHandledException(ex);
					Debug.LogError(ex);
					if (IsTryAgain(ex) && ++delayCount < 5)
					{
						isDelay = true;
					}
					else
					{
						data.failed = true;
						break;
					}
				}
				if (isDelay)
				{
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					if (ch == '\r')
					{
						break;
					}
					str += ch;
					if (readPosition % 15 == 0)
					{
						yield return null;
					}
				}
			}
			if (!data.failed)
			{
				delayCount = 0;
			repeat_stream:
				isDelay = false;
				try
				{
					// \n
					ch = br.ReadChar();
				}
				catch (Exception ex)
				{
					Plugins.thirdparty.CrittercismLogHandledException(ex);
					Debug.LogError(ex);

					if (IsTryAgain(ex) && ++delayCount < 5)
					{
						isDelay = true;
					}
					else
					{
						data.failed = true;
					}
				}
				if (isDelay)
				{
					yield return new WaitForSeconds(0.1f);
					goto repeat_stream;
				}
				if (!data.failed)
				{
					retstr += (str + "\r\n");
					if (str.Length > 0)
					{
						goto repeat_read;
					}
				}
			}
			if (!data.failed)
			{
				Debug.Log(retstr);
				if (retstr.Contains("302 Found"))
				{
					// REDIRECTION
					var ppt = new Regex("(?<=Location:\\s)h.*", RegexOptions.IgnoreCase);
					var location = ppt.Match(retstr).Value;
					Debug.Log("REDIRECT " + location);
					// Only the host variable is updated from the Location; the jump reuses the
					// port already read and recomputes startPosition from the file.
					uri = new Uri(location);
					host = uri.Host;
					goto retry_download;
				}
				else if (retstr.Contains("zip"))
				{
					var ppt = new Regex("(?<=Content-Length:\\s)\\d+", RegexOptions.IgnoreCase);
					contentLength = int.Parse(ppt.Match(retstr).Value);
				}
				else if (retstr.Contains("416 Request"))
				{
					// A 416 with the file present is treated as complete, and the existing file
					// goes on to be unzipped; without the file the attempt fails.
					if (!File.Exists(outputFilePath))
					{
						data.failed = true;
					}
					goto close_connection;
				}
				else
				{
					Debug.Log("failed to check header");
					data.failed = true;
				}
			}
			yield return null;
			if (!data.failed)
			{
				if (File.Exists(outputFilePath))
				{
					// A start of 0 means a fresh download, so any stale file is deleted before
					// writing.
					if (startPosition == 0)
					{
						File.Delete(outputFilePath);
					}
				}
				fileStream = new FileStream(outputFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
				if (startPosition > 0)
				{
					// Writes resume at startPosition, overwriting the margin bytes with the
					// server's copy of them.
					fileStream.Seek(startPosition, SeekOrigin.Begin);
				}
				var buff2 = new byte[81920];
				long read = 0;
				int readAvailable;
				float timer = Time.time;
				var resetCount = yieldInterval;
				delayCount = 0;
				while (read < contentLength)
				{
					isDelay = false;
					try
					{
						// Reads only when data is already waiting, so the loop never blocks the
						// main thread; 10 s without data ends the attempt as a timeout.
						if (stream.DataAvailable)
						{
							timer = Time.time;
							readAvailable = stream.Read(buff2, 0, buff2.Length);
							read += readAvailable;
							fileStream.Write(buff2, 0, readAvailable);
							// Progress counts the resumed bytes on both sides. Example: start
							// 8500, contentLength 1500, read 750 gives 9250/10000 = 0.925.
							var progress = (float)(read + startPosition) / (contentLength + startPosition);
							eventListener_.SendMessage("onPatchDownloadProgress",
								progress, SendMessageOptions.DontRequireReceiver);
						}
						else
						{
							var currentTime = Time.time;
							if ((currentTime - timer) >= 10.0f)
							{
								Debug.Log("Timeout");
								data.failed = true;
								break;
							}
						}
					}
					catch (Exception ex)
					{
						Plugins.thirdparty.CrittercismLogHandledException(ex);
						Debug.Log(ex);
						if (IsDiskFull(ex))
						{
							data.failedReason = 2;
							data.failed = true;
							// Setting retryCount to 0 makes the loop test --retryCount >= 0 false,
							// so no further attempt is made.
							retryCount = 0;
							// 용량 부족
							break;
						}
						else if (IsTryAgain(ex))
						{
							if (++delayCount < 5)
							{
								isDelay = true;
							}
							else
							{
								// 다운로드 실패,
								data.failed = true;
								break;
							}
						}
						else
						{
							data.failed = true;
							break;
						}
					}
					if (isDelay)
					{
						yield return new WaitForSeconds(0.1f);
						continue;
					}
					// Yields one frame every yieldInterval iterations, counting both reads and
					// empty polls.
					if (--resetCount == 0)
					{
						resetCount = yieldInterval;
						yield return null;
					}
				}
			}

		close_connection:
			if (fileStream != null)
			{
				fileStream.Flush();
				fileStream.Close();
				fileStream.Dispose();
				fileStream = null;
			}
			if (socket != null)
			{
				try
				{
					socket.Disconnect(false);
					socket.Close();
					socket = null;
				}
				catch (Exception ex)
				{
					Plugins.thirdparty.CrittercismLogHandledException(ex);
					Debug.Log(ex);
				}
			}
			if (!data.failed)
			{
				eventListener_.SendMessage("onPatchDownloadProgress",
					1.0f, SendMessageOptions.DontRequireReceiver);
				yield return 0;
				// Unzip deletes the archive after a full extraction, so the next attempt or resume
				// starts without it.
				yield return StartCoroutine(Unzip(outputFilePath, data));
			}
			if (!data.failed)
			{
				break;
			}
		} while (--retryCount >= 0);
		if (!data.failed)
		{
			eventListener_.SendMessage(methodName_, string.Empty, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			eventListener_.SendMessage(methodName_, data.failedReason.ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}

	private IEnumerator LoadRoutine(string fileName)
	{
		var path = string.Format("{0}{1}", GetBundleLocalPath(), fileName);
		// Loads synchronously from the bundle folder; the result goes to the list entry LoadBundle
		// appended just before starting this routine.
		var assetBundle = AssetBundle.CreateFromFile(path);
		var info = assetBundleInfoList_[assetBundleInfoList_.Count - 1];
		info.LoadAssetFileInfo(assetBundle);

		eventListener_.SendMessage(methodName_, string.Empty, SendMessageOptions.DontRequireReceiver);
		yield break;
	}

	public void DownloadBundle(string path, string subdir, GameObject eventListener, string methodName)
	{
		eventListener_ = eventListener;
		methodName_ = methodName;
		var data = new WWWData();
		data.failed = false;
		data.url = path;
		data.successMethod = subdir;
		DownloadRoutine(data);
	}

	public void LoadBundle(string path, GameObject eventListener, string methodName)
	{
		var info = new AssetBundleInfo();
		info.path = path;
		assetBundleInfoList_.Add(info);
		eventListener_ = eventListener;
		methodName_ = methodName;
		// Dynamic bundles are not loaded here; LoadDynamicAssetBundles loads them later by level,
		// and the listener is told at once that the call has finished.
		if (info.IsDynamic())
		{
			eventListener_.SendMessage(methodName_, string.Empty, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// Started by name with a string argument, so StopCoroutine can stop it by the same
			// name.
			StartCoroutine("LoadRoutine", path);
		}
	}

	public float GetProgress()
	{
		return 0f;
	}

	public UnityEngine.Object Load(string path, System.Type type)
	{
		foreach (var info in assetBundleInfoList_)
		{
			// Returns the first non-null asset, so a bundle added earlier wins when two bundles
			// contain the same path.
			var obj = info.Load(path, type);
			if (null != obj)
			{
				return obj;
			}
		}
		return null;
	}

	public void Unload()
	{
		foreach (var info in assetBundleInfoList_)
		{
			info.Unload();
		}
	}

	public void UnloadDynamicAssetBundles()
	{
		foreach (var info in assetBundleInfoList_)
		{
			if (info.IsDynamic())
			{
				info.Unload();
			}
		}
	}

	public AssetBundleInfo LoadMonsterAssetBundle(string path)
	{
		return null;
	}

	public AssetBundleInfo LoadAssetBundle(string bundleName)
	{
		return null;
	}

	public void LoadDynamicAssetBundles(string levelName, GameObject eventListener, string methodName)
	{
		eventListener_ = eventListener;
		methodName_ = methodName;
		StartCoroutine("LoadDynamicAssetBundles_Routine", levelName);
	}

	private IEnumerator LoadDynamicAssetBundles_Routine(string levelName)
	{
		// Example: "Stage_Fire_03" maps to "scene_fire"; an unknown level logs an error and the
		// listener is never called.
		var bundleName = GetBundleNameFromLevelName(levelName);
		if (string.IsNullOrEmpty(bundleName))
		{
			Debug.LogError("[ERROR] CANNOT FIND VALID BUNDLE NAME!!!!");
			yield break;
		}
		foreach (var info in assetBundleInfoList_)
		{
			if (!info.IsDynamic())
			{
				continue;
			}
			// Matches by substring on the lower-cased path, so one level can load several dynamic
			// bundles.
			if (!string.IsNullOrEmpty(bundleName))
			{
				var path = info.path.ToLower();
				if (!path.Contains(bundleName))
				{
					continue;
				}
			}
			while (!Caching.ready)
			{
				yield return 0;
			}
			// Loads from the local bundle folder by file name only, ignoring the folders in
			// info.path.
			using (var www = new WWW("file:///" + GetBundleLocalPath() + Path.GetFileName(info.path)))
			{
				yield return www;
				if (www.isDone && string.IsNullOrEmpty(www.error))
				{
					info.assetBundle = www.assetBundle;
				}
				else
				{
					if (null != eventListener_)
					{
						// The first bundle that fails to load stops the routine and passes the
						// error text to the listener; bundles loaded before it stay assigned.
						eventListener_.SendMessage(methodName_, www.error, SendMessageOptions.DontRequireReceiver);
					}
					yield break;
				}
			}
		}
		if (null != eventListener_)
		{
			eventListener_.SendMessage(methodName_, string.Empty, SendMessageOptions.DontRequireReceiver);
		}
	}

	private static string GetFilenameFromPath(string path)
	{
		// Example: "a/b/c.unity3d" gives "c.unity3d"; a path without a slash is returned
		// unchanged.
		var index = path.LastIndexOf("/");
		if (index < 0)
		{
			return path;
		}
		else
		{
			return path.Substring(index + 1);
		}
	}

	private static string GetBundleNameFromLevelName(string levelName)
	{
		var name = levelName.ToLower();
		// Checks run in order and the first match wins, so "hellfire" maps to "scene_hell", not
		// "scene_fire".
		if (name.Contains("hell"))
		{
			return "scene_hell";
		}
		else if (name.Contains("event"))
		{
			return "scene_event";
		}
		else if (name.Contains("boss"))
		{
			return "scene_boss";
		}
		else if (name.Contains("survivor"))
		{
			return "scene_survivor";
		}
		else if (name.Contains("pvp"))
		{
			return "scene_pvp";
		}
		else if (name.Contains("daily"))
		{
			return "scene_daily";
		}
		else if (name.Contains("dark"))
		{
			return "scene_dark";
		}
		else if (name.Contains("fire"))
		{
			return "scene_fire";
		}
		else if (name.Contains("nature"))
		{
			return "scene_nature";
		}
		else if (name.Contains("star"))
		{
			return "scene_star";
		}
		else if (name.Contains("water"))
		{
			return "scene_water";
		}
		else
		{
			return string.Empty;
		}
	}

	public static string GetMonsterBundleName(string path)
	{
		// Only the part after the first slash is used; without a slash the name is not lower-cased
		// before the prefix check.
		var slashIndex = path.IndexOf('/');
		string name = null;
		if (slashIndex < 0)
		{
			name = path;
		}
		else
		{
			name = path.Substring(slashIndex + 1).ToLower();
		}
		if (name.StartsWith("mob_"))
		{
			name = name.Substring(4).ToLower();
		}
		var firstChar = name[0];
		// Groups names three letters at a time by first letter. Example: "mob_goblin" becomes
		// "goblin", and 'g' gives (6/3)+1 = 3, so "monster_03".
		var category = string.Format("monster") + string.Format("_{0:00}", ((firstChar - 'a') / 3 + 1));
		return category;
	}

	public static string GetBundleLocalPath()
	{
		// Returned with a trailing slash, so callers append file names directly.
		var path = Application.persistentDataPath + "/bundle/";
		return path;
	}

	/// <summary>
	/// Closes the writer, zip and file streams in that order and sets the caller's references to
	/// null; it then deletes file unless file is empty, which lets the full-disk path keep the
	/// archive.
	/// </summary>
	private static void OnDestroyUnzip(string file, ref FileStream fileStream, ref ZipInputStream zipStream, ref FileStream writerStream)
	{
		if (writerStream != null)
		{
			writerStream.Close();
			writerStream.Dispose();
			writerStream = null;
		}
		if (zipStream != null)
		{
			zipStream.Close();
			zipStream.Dispose();
			zipStream = null;
		}
		if (fileStream != null)
		{
			fileStream.Close();
			fileStream.Dispose();
			fileStream = null;
		}
		if (!string.IsNullOrEmpty(file))
		{
			if (File.Exists(file))
			{
				File.Delete(file);
			}
		}
	}

	/// <summary>
	/// Extracts the zip file on disk next to itself, yielding every sixth block and after each
	/// entry. After every entry is written, OnDestroyUnzip deletes the archive; a failure marks
	/// data_ failed and stops early.
	/// </summary>
	private static IEnumerator Unzip(string file, WWWData data_)
	{
		FileStream fileStream = null;
		ZipInputStream s = null;
		FileStream streamWriter = null;
		ZipEntry entry = null;
		try
		{
			fileStream = new FileStream(file, FileMode.Open);
			s = new ZipInputStream(fileStream);
			entry = s.GetNextEntry();
		}
		catch (Exception ex3)
		{
			Plugins.thirdparty.CrittercismLogHandledException(ex3);
			Debug.LogError(ex3.ToString());
			data_.failed = true;
			AssetBundleMgr.OnDestroyUnzip(file, ref fileStream, ref s, ref streamWriter);
			yield break;
		}
		while (entry != null)
		{
			string dirPath = Path.GetDirectoryName(file);
			var fileName = dirPath + "/" + entry.Name;
			// Rejects any entry whose full path falls outside the archive's folder, such as a name
			// starting with "../"; the whole extraction then fails and the archive is deleted.
			if (!Path.GetFullPath(fileName).StartsWith(Path.GetFullPath(dirPath) + Path.DirectorySeparatorChar))
			{
				data_.failed = true;
				OnDestroyUnzip(file, ref fileStream, ref s, ref streamWriter);
				yield break;
			}
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}
			using (var stream = File.Create(fileName))
			{
				streamWriter = stream;
				var yieldCount = 0;
				var size = 81920;
				var data = new byte[size];
				while (true)
				{
					try
					{
						size = s.Read(data, 0, data.Length);
						if (size > 0)
						{
							streamWriter.Write(data, 0, size);
						}
						else
						{
							break;
						}
					}
					catch (Exception ex3)
					{
						Plugins.thirdparty.CrittercismLogHandledException(ex3);
						Debug.LogError(ex3.ToString());

						// On a full disk the archive is kept, and the next attempt can resume from
						// it; any other error deletes it.
						if (IsDiskFull(ex3))
						{
							data_.failedReason = 2;
							data_.failed = true;
							OnDestroyUnzip(string.Empty, ref fileStream, ref s, ref streamWriter);
						}
						else
						{
							data_.failed = true;
							OnDestroyUnzip(file, ref fileStream, ref s, ref streamWriter);
						}
						yield break;
					}
					if (++yieldCount > 5)
					{
						yieldCount = 0;
						yield return 0;
					}
				}
				data = null;
				streamWriter.Flush();
				streamWriter.Close();
			}
			streamWriter = null;

			entry = s.GetNextEntry();
			yield return null;
		}
		OnDestroyUnzip(file, ref fileStream, ref s, ref streamWriter);
	}

	/// <summary>
	/// Synchronously extracts an in-memory zip into the bundle folder; any exception is logged and
	/// returns false, and files written before it stay on disk.
	/// </summary>
	private static bool Save(byte[] bytes, string url)
	{
		try
		{
			var ms = new ZipInputStream(new MemoryStream(bytes));
			ZipEntry ent;
			while ((ent = ms.GetNextEntry()) != null)
			{
				var path = GetBundleLocalPath() + ent.Name;
				if (File.Exists(path))
				{
					File.Delete(path);
				}
				var stream = File.Create(path);
				int size = 2048;
				var data = new byte[2048];
				while (true)
				{
					size = ms.Read(data, 0, data.Length);
					if (size > 0)
					{
						stream.Write(data, 0, size);
					}
					else
					{
						break;
					}
				}
				data = null;
				stream.Flush();
				stream.Close();
			}
			ms.Close();
			ms = null;
			Debug.Log(url);
			return true;
		}
		catch (Exception ex)
		{
			Plugins.thirdparty.CrittercismLogHandledException(ex);
			Debug.Log(ex.ToString());
			return false;
		}
	}

	/// <summary>
	/// A non-empty simple_hash selects the cheaper check, simple MD5 plus file size; otherwise the
	/// full MD5 of the local file must equal hash.
	/// </summary>
	public static bool IsExist(string url, string hash, string simple_hash, long file_size)
	{
		var path = GetBundleLocalPath() + url;
		if (!string.IsNullOrEmpty(simple_hash))
		{
			return (simple_hash == AssetBundleInfo.GetSimpleMD5(path)) &&
				(file_size == AssetBundleInfo.GetFileSize(path));
		}
		else
		{
			return hash == AssetBundleInfo.GetMD5(path);
		}
	}
}
