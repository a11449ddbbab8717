/*
 * Translates caller-supplied text into Korean through an HTTP translation endpoint and returns the
 * raw JSON response body. It first runs the gcloud CLI through cmd to get an access token, then
 * POSTs a hand-built JSON body with that token as a bearer credential. The outcome is reported
 * through the ref err argument: 0 on success, 1 when the service answers 429 Too Many Requests,
 * and 2 for any other failure.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace GoogleTranslate
{

    [Guid("2130D026-9EDE-4DC0-B09E-0A0E9A7919EA")]
    public class CMassTranslate : IMassTranslate
    {
        public string Translate(string SrcText, string LangType, ref int err)
        {
            // The TRANSLATE_URL environment variable, when set, replaces the built-in endpoint.
            string URL = Environment.GetEnvironmentVariable("TRANSLATE_URL") ?? "https://translation.googleapis.com/v3/projects/your-project-id:translateText";

            System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            psi.FileName = "cmd";
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardInput = true;
            process.StartInfo = psi;
            process.Start();
            process.StandardInput.Write("gcloud auth application-default print-access-token" + Environment.NewLine);
            process.StandardInput.Close();
            // cmd prints lines of its own before the command's output, so four lines are discarded
            // and the fifth read is taken as the token.
            process.StandardOutput.ReadLine();
            process.StandardOutput.ReadLine();
            process.StandardOutput.ReadLine();
            process.StandardOutput.ReadLine();
            string AccessToken = process.StandardOutput.ReadLine();//맨끝줄에 AccessToken 있음.
            process.WaitForExit();
            process.Close();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            request.Headers.Add("Authorization", "Bearer " + AccessToken);
            request.ContentType = "application/json; charset=utf-8";
            request.Method = "POST";

            // LangType becomes the source language and is inserted without escaping, while the
            // target language is fixed to "ko".
            string value = "{\n\t\"sourceLanguageCode\": \"" + LangType + "\",\n" +
                            "\t\"targetLanguageCode\": \"" + "ko" + "\",\n" +
                            "\t\"contents\": [";
            // SrcText is spliced raw into the JSON array, so the caller must pass already-quoted
            // JSON strings, for example "\"Hello\",\"World\"".
            value += SrcText;
            value += "],\n\t\"mimeType\": \"text/Plain\"\n}";

            Byte[] arraytosend = Encoding.UTF8.GetBytes(value);
            // The length is the UTF-8 byte count, not the character count; "안녕" is 2 characters
            // but 6 bytes.
            request.ContentLength = arraytosend.Length;
            try
            {
                using Stream streamtosend = request.GetRequestStream(); streamtosend.Write(arraytosend, 0, arraytosend.Length); streamtosend.Close();
            }
            catch { err = 2; return "Exception"; }
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.BadRequest ||
                    response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    response.Close(); err = 2; return "Error";
                }
                Stream streamtoread = response.GetResponseStream();
                StreamReader readit = new StreamReader(streamtoread, Encoding.UTF8);
                string str = readit.ReadToEnd(); streamtoread.Close(); response.Close(); readit.Close();
                // The whole response JSON is returned, and the caller must extract the translated
                // text from it.
                err = 0; return str;
            }
            catch (WebException e)
            {
                using HttpWebResponse errorResponse = e.Response as HttpWebResponse;
                // Only a 429 response sets err to 1; every other failure sets it to 2, and both
                // return "Exception".
                if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.TooManyRequests)
                {
                    err = 1;
                }
                else { err = 2; } return "Exception";
            }
        }
    }

    [Guid("6C0763C0-8E73-4703-8C6C-471D13BC6172")]
    public interface IMassTranslate
    {
        string Translate(string SrcText, string LangType, ref int err);
    }
}
