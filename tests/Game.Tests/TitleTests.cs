using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Player;
using UnityEngine;
using Xunit;

// The title's job, run as the player runs it: the server stand-in in-process, "title" loaded, then typed commands.
public class TitleTests : DeviceTest
{
	// Version shown, server list read, patch downloaded, signed in, logged in (the server registers the new player), lobby loaded.
	[Fact]
	public void NewPlayerIsPatchedLoggedInAndReachesTheLobby()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f }))
		{
			Assert.Contains("versionLabel label=\"v1.0.0\"", host.Execute("show TitleMain"));
			host.Execute("wait 6");

			GameServer.Account account = host.Server.State.ByNick("Tester");
			Assert.NotNull(account);
			Assert.Equal("lobby_main", Application.loadedLevelName);
			Assert.Equal("Tester", FriendManager.myData.nick);
			Assert.Equal(account.OpenId, FriendManager.myData.userid);
			Assert.Equal(account.Coin, FriendManager.myData.coin);
			Assert.Equal(account.Cash, FriendManager.myData.cash);
			Assert.Equal(account.Characters.Count, FriendManager.myData.character_list.Count);

			// The patch's file, unzipped where the game keeps its bundles, with the hash the version list gave.
			GameServer.PatchFile patch = host.Server.Cdn.PatchFiles[0];
			string local = Path.Combine(Application.persistentDataPath, "bundle", patch.File);
			Assert.Equal(patch.Hash, Convert.ToHexString(MD5.HashData(File.ReadAllBytes(local))));
		}
	}

	// A downloaded patch file that fails the version list's hash: the title asks to retry (PATCH4), rather than download it again and again.
	[Fact]
	public void PatchFileThatFailsItsHashAsksToRetry()
	{
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", StartSeconds = 0.1f }))
		{
			GameServer.PatchFile patch = host.Server.Cdn.PatchFiles[0];
			using (var zip = new MemoryStream())
			{
				using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
				using (Stream entry = archive.CreateEntry(patch.File).Open())
					entry.WriteByte(1);
				patch.Zip = zip.ToArray();
			}
			host.Execute("wait 6");
			Assert.Contains("msgLabel label=\"PATCH4\"", host.Execute("show PopupUI(Clone)"));
			Assert.Equal("title", Application.loadedLevelName);
		}
	}

	// A server list whose min_ver is above the game's version: the title shows its update popup and goes no further.
	[Fact]
	public void MinVersionAboveTheGameShowsTheUpdatePopup()
	{
		var settings = new GameServer.ServerSettings { MinVersion = "9.0.0", MaxVersion = "9.0.0" };
		using (Host host = Host.Start(new HostOptions { Prefs = prefs_, Nick = "Tester", ServerSettings = settings }))
		{
			host.Execute("wait 3");
			Assert.Contains("msgLabel label=\"PATCH11\"", host.Execute("show PopupUI(Clone)"));
			Assert.Equal("title", Application.loadedLevelName);
			Assert.Null(host.Server.State.ByNick("Tester"));
		}
	}
}
