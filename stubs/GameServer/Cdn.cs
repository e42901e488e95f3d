// The game's server stand-in: the CDN's files: the server list, and the patch files with their zips.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
    // One file of the patch: its name as the version list gives it, its content, and the zip the game downloads.
    public sealed class PatchFile
    {
        public string File;
        public byte[] Content;
        public string Hash;          // MD5 of the content, upper-case hex (what the game compares)
        public string SimpleHash;    // MD5 of the first 512 KB
        public byte[] Zip;           // a zip holding the file under its name
    }

    public sealed class Cdn
    {
        private readonly Server server_;
        public IReadOnlyList<PatchFile> PatchFiles { get; }

        public Cdn(Server server)
        {
            server_ = server;
            PatchFiles = new[] { TextBundle(server.Settings.DataFolder) };
        }

        // Paths: {platform}/v{version}/server_info_{digits}.txt and {platform}/v{version}/Bundle/{subdir}{hash}.zip
        public Answer Handle(string path, string range)
        {
            string[] parts = path.Split('/');
            if (parts.Length >= 3 && parts[1].StartsWith("v", StringComparison.Ordinal))
            {
                if (parts.Length == 3 && parts[2].StartsWith("server_info_", StringComparison.Ordinal))
                    return Answer.Json(ServerList());
                if (parts.Length >= 4 && parts[2] == "Bundle")
                {
                    string hash = Path.GetFileNameWithoutExtension(parts[parts.Length - 1]);
                    foreach (PatchFile f in PatchFiles)
                        if (string.Equals(f.Hash, hash, StringComparison.OrdinalIgnoreCase)) return Bytes(f.Zip, "application/zip", range);
                }
            }
            return Answer.NotFound(path);
        }

        // The server list that ServerInfo.ParseVersionFile reads: one server, whose web and chat entries are this stand-in.
        public Dictionary<string, object> ServerList()
        {
            ServerSettings s = server_.Settings;
            string notice = s.Notice ?? string.Empty;
            var detail = new Dictionary<string, object>
            {
                ["min_ver"] = s.MinVersion,
                ["max_ver"] = s.MaxVersion,
                ["websvr"] = server_.ApiUrl,
                ["websvr_ssl"] = server_.ApiUrl,
                ["nm_zone"] = s.Zone,
                ["chat_server_list"] = server_.Chat.ServerList(),
                ["chat_nation_list"] = server_.Chat.NationList(),
            };
            foreach (string lang in new[] { "de", "en", "es", "fr", "it", "pt", "ru", "ko", "ar", "tr" }) detail["notice_" + lang] = notice;
            return new Dictionary<string, object>
            {
                ["contain_common_data"] = false,
                ["market_url"] = server_.Url + "store",
                ["review_url"] = server_.Url + "store",
                ["invite_url"] = server_.Url + "invite",
                ["nm_log_url"] = server_.ApiUrl + "log",
                ["nm_log_url2"] = server_.ApiUrl + "log",
                ["select_server"] = new Dictionary<string, object> { ["type"] = "local" },
                ["server_list"] = new[] { new Dictionary<string, object> { ["type"] = "local", ["detail"] = detail } },
                // While a notice is up, only these player ids pass; without one nobody is held.
                ["su"] = string.IsNullOrEmpty(notice) ? null : s.SuperUsers ?? new string[0],
            };
        }

        // The version list that PatchSystem reads ("data": file, hash, simple_hash, file_size).
        public Dictionary<string, object> VersionList()
        {
            var files = new List<object>();
            foreach (PatchFile f in PatchFiles)
                files.Add(new Dictionary<string, object> { ["file"] = f.File, ["hash"] = f.Hash, ["simple_hash"] = f.SimpleHash, ["file_size"] = f.Content.LongLength });
            return new Dictionary<string, object> { ["data"] = files };
        }

        // A whole file, or from "Range: bytes=N-" on (the game resumes a broken download so).
        private static Answer Bytes(byte[] data, string type, string range)
        {
            long from = 0;
            if (!string.IsNullOrEmpty(range) && range.StartsWith("bytes=", StringComparison.Ordinal))
                long.TryParse(range.Substring(6).Split('-')[0], out from);
            if (from <= 0) return new Answer { ContentType = type, Body = data };
            if (from >= data.Length)
                return new Answer { Status = 416, ContentType = "text/plain", Body = new byte[0], Headers = { ["Content-Range"] = "bytes */" + data.Length } };
            var rest = new byte[data.Length - from];
            Array.Copy(data, from, rest, 0, rest.Length);
            return new Answer
            {
                Status = 206, ContentType = type, Body = rest,
                Headers = { ["Content-Range"] = "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length },
            };
        }

        // The "text" bundle: the data folder's text tables (text/...), packed as one archive, as the game's text bundle holds them.
        private static PatchFile TextBundle(string dataFolder)
        {
            dataFolder ??= "data";
            string root = Path.Combine(dataFolder, "text");
            var entries = new SortedDictionary<string, string>(StringComparer.Ordinal);
            if (Directory.Exists(root))
                foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    entries[Path.GetRelativePath(dataFolder, file).Replace('\\', '/')] = file;
            var content = new Dictionary<string, (byte[], DateTime)>();
            foreach (var e in entries) content[e.Key] = (File.ReadAllBytes(e.Value), File.GetLastWriteTimeUtc(e.Value));
            byte[] bundle = MakeZip(content);
            var f = new PatchFile { File = "text", Content = bundle, Hash = Md5(bundle, bundle.Length) };
            f.SimpleHash = Md5(bundle, Math.Min(bundle.Length, 512 * 1024));
            DateTime newest = new DateTime(2014, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            foreach (var c in content.Values) if (c.Item2 > newest) newest = c.Item2;
            f.Zip = MakeZip(new Dictionary<string, (byte[], DateTime)> { [f.File] = (bundle, newest) });
            return f;
        }

        private static byte[] MakeZip(IEnumerable<KeyValuePair<string, (byte[] data, DateTime time)>> files)
        {
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var kv in files)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(kv.Key, CompressionLevel.Optimal);
                    entry.LastWriteTime = kv.Value.time < new DateTime(1980, 1, 2) ? new DateTime(1980, 1, 2) : kv.Value.time;
                    using Stream s = entry.Open();
                    s.Write(kv.Value.data, 0, kv.Value.data.Length);
                }
            return ms.ToArray();
        }

        private static string Md5(byte[] data, int count) => Convert.ToHexString(MD5.HashData(new ReadOnlySpan<byte>(data, 0, count)));
    }
}
