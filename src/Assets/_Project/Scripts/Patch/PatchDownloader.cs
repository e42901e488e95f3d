/*
 * Runs one blocking download pass on the thread that calls Do, with volatile status fields that
 * another thread polls. Do snapshots the entries not yet on disk and hands each to DownloadFile,
 * which tries Download then Unzip up to three times. Each failure path sets errorCode_ first, and
 * code 2 ends the retries at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// PatchSystem 이 작업 스레드에서 돌리는 패치 받기 (Do).
/// 받을 파일마다 CDN 의 {bundlePath}{subdir}{hash}.zip ("all.zip" 이면 {bundlePath}all.zip) 을 받아
/// {localPath}{subdir} 에 풀고 zip 은 지운다. 진행 상황은 phase, progress, curCount/totalCount 로 본다.
/// 실패하면 isFailed, errorCode (1: 받기/풀기 실패, 2: 저장 경로를 만들거나 쓰지 못함).
/// </summary>
public class PatchDownloader : IDisposable
{
	/// <summary>
	/// Within one attempt the order is DownloadPatch, ParseHeader, Download, Unzip; EndedDownload
	/// is set only after every file succeeds.
	/// </summary>
	public enum PHASE
	{
		ReadyPatch,
		StartPatch,
		DownloadPatch,
		ParseHeader,
		Download,
		Unzip,
		EndedDownload,
	}

	/// <summary>
	/// Attempts per file, each a download plus unzip, with no wait between them.
	/// </summary>
	private const int RETRY_COUNT = 3;
	/// <summary>
	/// An entry with this file name and an empty hash is fetched from the bundle root and unpacked
	/// at the local root, ignoring its subdir.
	/// </summary>
	private const string ALL_ZIP = "all.zip";

	private readonly string localPath_;
	private readonly string bundlePath_;
	private readonly List<PatchSystem.sVersionInfo> fileList_ = new List<PatchSystem.sVersionInfo>();
	private readonly CancellationTokenSource cancel_ = new CancellationTokenSource();
	private HttpClient client_ = new HttpClient();

	private volatile PHASE phase_ = PHASE.ReadyPatch;
	private volatile float progress_;
	private volatile int curCount_;
	private volatile int totalCount_;
	private volatile bool isRunning_ = true;
	private volatile bool isFailed_;
	private volatile int errorCode_;
	/// <summary>
	/// Set from outside; the copy loops check it between 80 KB chunks.
	/// </summary>
	private volatile bool isPause_;

	public PHASE phase			{ get { return phase_; } }
	public float progress		{ get { return progress_; } }
	public int curCount			{ get { return curCount_; } }
	public int totalCount		{ get { return totalCount_; } }
	public bool isRunning		{ get { return isRunning_; } }
	public bool isFailed		{ get { return isFailed_; } }
	public int errorCode		{ get { return errorCode_; } }
	public bool isPause			{ get { return isPause_; } set { isPause_ = value; } }

	public PatchDownloader(string localPath, string bundlePath)
	{
		localPath_ = localPath;
		bundlePath_ = bundlePath;
		client_.Timeout = TimeSpan.FromSeconds(60);
	}

	public void SetFileList(List<PatchSystem.sVersionInfo> fileList)
	{
		// Locked because Do may be copying this list on the worker thread.
		lock (fileList_)
		{
			fileList_.Clear();
			fileList_.AddRange(fileList);
		}
	}

	public void Do()
	{
		isRunning_ = true;
		isFailed_ = false;
		errorCode_ = 0;
		phase_ = PHASE.ReadyPatch;

		try
		{
			List<PatchSystem.sVersionInfo> targets = new List<PatchSystem.sVersionInfo>();
			// Example: 5 entries with 2 already present give totalCount 3.
			lock (fileList_)
			{
				foreach (PatchSystem.sVersionInfo info in fileList_)
				{
					if (!info.isExist)
					{
						targets.Add(info);
					}
				}
			}

			totalCount_ = targets.Count;
			curCount_ = 0;
			phase_ = PHASE.StartPatch;

			foreach (PatchSystem.sVersionInfo info in targets)
			{
				curCount_ = curCount_ + 1;
				progress_ = 0f;
				if (!DownloadFile(info))
				{
					isFailed_ = true;
					// Stops at the first file that exhausts its attempts; DownloadFile has already
					// set errorCode_.
					return;
				}
			}

			phase_ = PHASE.EndedDownload;
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log("[PatchDownloader] " + e);
			isFailed_ = true;
			if (errorCode_ == 0)
			{
				errorCode_ = 1;
			}
		}
		finally
		{
			// Cleared on every exit, so isRunning false marks the end of a run, failed or not.
			isRunning_ = false;
		}
	}

	private bool DownloadFile(PatchSystem.sVersionInfo info)
	{
		string subdir = info.subdir ?? string.Empty;
		// Example: hash ab12 with subdir ui/ fetches {bundlePath}ui/ab12.zip into {localPath}ui/;
		// paths are plain concatenations, so each part needs its own trailing separator.
		string zipName = (info.file == ALL_ZIP && string.IsNullOrEmpty(info.hash)) ? ALL_ZIP : info.hash + ".zip";
		string remote = bundlePath_ + (zipName == ALL_ZIP ? string.Empty : subdir) + zipName;
		string dir = localPath_ + (zipName == ALL_ZIP ? string.Empty : subdir);
		string zipPath = dir + zipName;

		try
		{
			Directory.CreateDirectory(dir);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log("[PatchDownloader] cannot create " + dir + " : " + e.Message);
			errorCode_ = 2;
			return false;
		}

		for (int retry = 0; retry < RETRY_COUNT; ++retry)
		{
			// Checked before each attempt, so Dispose ends the retry loop.
			if (cancel_.IsCancellationRequested)
			{
				errorCode_ = 1;
				return false;
			}

			if (!Download(remote, zipPath))
			{
				// A full disk ends this file at once; other download failures go to the next
				// attempt.
				if (errorCode_ == 2)
				{
					return false;
				}
				continue;
			}

			if (Unzip(zipPath, dir))
			{
				return true;
			}
			// A failed unzip has deleted the zip, so the next attempt downloads it again.
			if (errorCode_ == 2)
			{
				return false;
			}
		}

		errorCode_ = 1;
		return false;
	}

	private bool Download(string url, string path)
	{
		phase_ = PHASE.DownloadPatch;
		UnityEngine.Debug.Log("[PatchDownloader] download " + url);
		try
		{
			phase_ = PHASE.ParseHeader;
			// ResponseHeadersRead returns once headers arrive, so the body streams to disk in
			// chunks instead of being buffered whole.
			using (HttpResponseMessage response = client_.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancel_.Token).GetAwaiter().GetResult())
			{
				if (!response.IsSuccessStatusCode)
				{
					UnityEngine.Debug.Log("[PatchDownloader] " + url + " : " + (int)response.StatusCode + " " + response.ReasonPhrase);
					return false;
				}

				// -1 without Content-Length; progress then stays 0 until it jumps to 1.
				long length = response.Content.Headers.ContentLength ?? -1;
				phase_ = PHASE.Download;
				using (Stream input = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
				using (FileStream output = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					byte[] buffer = new byte[81920];
					long total = 0;
					int read;
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						WaitWhilePaused();
						WriteBytes(output, buffer, read);
						total += read;
						// Example: 40960 of 163840 bytes gives 0.25.
						progress_ = length > 0 ? (float)total / length : 0f;
					}
				}
				progress_ = 1f;
				return true;
			}
		}
		catch (IOException e)
		{
			// Only IO errors can mark a full disk; other failures leave errorCode_ unchanged so
			// the file is retried.
			if (IsDiskFull(e))
			{
				errorCode_ = 2;
			}
			UnityEngine.Debug.Log("[PatchDownloader] " + url + " : " + e.Message);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log("[PatchDownloader] " + url + " : " + e.Message);
		}

		DeleteFile(path);
		return false;
	}

	private bool Unzip(string zipPath, string dir)
	{
		phase_ = PHASE.Unzip;
		try
		{
			using (FileStream file = File.OpenRead(zipPath))
			using (ZipInputStream zip = new ZipInputStream(file))
			{
				byte[] buffer = new byte[81920];
				ZipEntry entry;
				while ((entry = zip.GetNextEntry()) != null)
				{
					string target = Path.Combine(dir, entry.Name);
					if (entry.IsDirectory)
					{
						Directory.CreateDirectory(target);
						continue;
					}

					string targetDir = Path.GetDirectoryName(target);
					if (!string.IsNullOrEmpty(targetDir))
					{
						Directory.CreateDirectory(targetDir);
					}

					using (FileStream output = File.Create(target))
					{
						int read;
						while ((read = zip.Read(buffer, 0, buffer.Length)) > 0)
						{
							WaitWhilePaused();
							WriteBytes(output, buffer, read);
						}
					}
				}
			}
			// Deleted only after every entry is written.
			DeleteFile(zipPath);
			return true;
		}
		catch (Exception e)
		{
			if (IsDiskFull(e))
			{
				errorCode_ = 2;
			}
			UnityEngine.Debug.Log("[PatchDownloader] unzip " + zipPath + " : " + e.Message);
			// Already extracted files stay; File.Create truncates them on the next attempt.
			DeleteFile(zipPath);
			return false;
		}
	}

	private void WriteBytes(Stream output, byte[] buffer, int count)
	{
		try
		{
			output.Write(buffer, 0, count);
		}
		catch (IOException e)
		{
			if (IsDiskFull(e))
			{
				errorCode_ = 2;
			}
			throw;
		}
	}

	private void WaitWhilePaused()
	{
		// Cancellation also ends the wait, so a disposed downloader does not stay parked here.
		while (isPause_ && !cancel_.IsCancellationRequested)
		{
			Thread.Sleep(100);
		}
	}

	private static bool IsDiskFull(Exception e)
	{
		// ENOSPC / ERROR_DISK_FULL / ERROR_HANDLE_DISK_FULL
		int code = e.HResult & 0xFFFF;
		return e.ToString().Contains("Disk full") || code == 28 || code == 0x70 || code == 0x27;
	}

	private static void DeleteFile(string path)
	{
		try
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
		catch (Exception)
		{
		}
	}

	public void Dispose()
	{
		// Cancel first so a pending GetAsync ends, then release the client.
		if (!cancel_.IsCancellationRequested)
		{
			cancel_.Cancel();
		}
		if (null != client_)
		{
			client_.Dispose();
			client_ = null;
		}
	}
}
