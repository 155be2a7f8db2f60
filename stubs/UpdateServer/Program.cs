// Stand-in for the update server, which isn't here: a small HttpListener program serving one
// folder as the Update dialog asks for it.
//   GET /webplugins5.0/list.aspx      every file under the folder as a DataTable in XML with its
//                                     schema: path with backslashes, base64 MD5 of its bytes
//   GET /webplugins5.0/files/<path>   the file's bytes
// Anything else is 404. Usage: UpdateServer.exe FOLDER [PREFIX], PREFIX http://localhost:3366/ by default.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace UpdateServer
{
    class Program
    {
        const string Files = "/webplugins5.0/files/";

        static void Main(string[] args)
        {
            string folder = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args.Length > 1 ? args[1] : "http://localhost:3366/");
            listener.Start();
            Console.WriteLine("Serving " + folder);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                string file = path.StartsWith(Files) ? folder + "/" + path.Substring(Files.Length) : null;
                byte[] body = null;
                if (path == "/webplugins5.0/list.aspx")
                {
                    body = List(folder);
                }
                else if (file != null && File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                }
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        static byte[] List(string folder)
        {
            DataTable dt = new DataTable("filemd5");
            dt.Columns.Add("Path", typeof(string));
            dt.Columns.Add("Md5", typeof(string));
            using (MD5 md5 = MD5.Create())
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    dt.Rows.Add(file.Substring(folder.Length + 1).Replace('/', '\\'), Convert.ToBase64String(md5.ComputeHash(File.ReadAllBytes(file))));
                }
            }
            MemoryStream stream = new MemoryStream();
            dt.WriteXml(stream, XmlWriteMode.WriteSchema);
            return stream.ToArray();
        }
    }
}
