// The content part of the server stand-in: the CMS data (src/StreamingAssets/cms_data.json) under /cms/
// with its validators (the asset addresses in it name this server's port), and a blank placeholder
// for any asset path under /assets/: an empty bundle under /assets/bundles/, else an image.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;

public partial class StandInServer
{
    private static readonly byte[] BlankPng = MakeBlankPng();
    private static readonly byte[] BlankBundle = System.Text.Encoding.ASCII.GetBytes("UnityFS");

    /// <summary>Every asset path requested, in order.</summary>
    public readonly System.Collections.Generic.List<string> AssetRequests = new System.Collections.Generic.List<string>();

    partial void HandleContent(HttpListenerContext context, ref bool handled)
    {
        string path = context.Request.Url.AbsolutePath;
        if (path.StartsWith("/assets/"))
        {
            handled = true;
            AssetRequests.Add(path);
            if (path.StartsWith("/assets/bundles/"))
                Reply(context, 200, BlankBundle, "application/octet-stream");
            else
                Reply(context, 200, BlankPng, "image/png");
            return;
        }
        string file = Path.Combine(_root, "src", "StreamingAssets", "cms_data.json");
        if (!path.StartsWith("/cms/") || !File.Exists(file))
            return;

        handled = true;
        // The shipped content names the example's server (port 5080) in its asset and page
        // addresses; served from another port, it names this server instead.
        byte[] body = System.Text.Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("127.0.0.1:5080", "127.0.0.1:" + Port));
        DateTime modified = File.GetLastWriteTimeUtc(file);
        string etag = "\"" + Convert.ToHexString(SHA1.HashData(body)).ToLowerInvariant() + "\"";
        context.Response.Headers["ETag"] = etag;
        context.Response.Headers["Last-Modified"] = modified.ToString("r");
        context.Response.Headers["Content-Version"] = ContentVersion;
        if (context.Request.Headers["If-None-Match"] == etag)
            Reply(context, 304, new byte[0], "application/json");
        else
            Reply(context, 200, body, "application/json");
    }

    // A 1x1 transparent RGBA image.
    private static byte[] MakeBlankPng()
    {
        var png = new MemoryStream();
        png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
        WriteChunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
        var pixels = new MemoryStream();
        using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            zlib.Write(new byte[] { 0, 0, 0, 0, 0 });
        WriteChunk(png, "IDAT", pixels.ToArray());
        WriteChunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    private static void WriteChunk(Stream png, string type, byte[] data)
    {
        var chunk = new byte[4 + data.Length];
        System.Text.Encoding.ASCII.GetBytes(type).CopyTo(chunk, 0);
        data.CopyTo(chunk, 4);
        png.Write(BigEndian((uint)data.Length));
        png.Write(chunk);
        png.Write(BigEndian(Crc32(chunk)));
    }

    private static byte[] BigEndian(uint value)
    {
        return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    private static uint Crc32(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        return ~crc;
    }
}
