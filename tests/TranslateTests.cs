/*
 * Tests CMassTranslate end to end against a local stub server. The static constructor puts the
 * stubs directory ahead of PATH once. The helper then starts the server with a limit, passes its
 * first output line to the translator as TRANSLATE_URL, and translates each text from English,
 * returning (err, reply) pairs in input order.
 */
using System;
using System.Diagnostics;
using System.IO;
using GoogleTranslate;
using Xunit;

namespace Tests
{
    // Each test starts stubs/server and calls CMassTranslate with stubs/ (cmd, gcloud) first on PATH.
    public class TranslateTests
    {
        static readonly string Stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));

        static TranslateTests()
        {
            // The colon separator assumes a Unix-style PATH.
            Environment.SetEnvironmentVariable("PATH", Stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        static (int err, string reply)[] Translate(int limit, params string[] texts)
        {
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(Stubs, "server"), limit.ToString());
            psi.RedirectStandardOutput = true;
            using Process server = Process.Start(psi);
            // ReadLine blocks until the server prints its URL, so no translation starts before
            // then.
            Environment.SetEnvironmentVariable("TRANSLATE_URL", server.StandardOutput.ReadLine());
            IMassTranslate translator = new CMassTranslate();
            var results = new (int err, string reply)[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                // -1 is a sentinel, so a call that leaves err unset is not mistaken for success
                // (0).
                int err = -1;
                string reply = translator.Translate(texts[i], "en", ref err);
                results[i] = (err, reply);
            }
            server.Kill();
            return results;
        }

        [Fact]
        public void QuotedTextsAreTranslatedToKoreanInOrder()
        {
            // One call carries both quoted texts, and the pattern needs their translations in the
            // same order.
            var (err, reply) = Translate(60, "\"Hello world\",\"good morning\"")[0];
            Assert.Equal(0, err);
            Assert.Matches("\"안녕하세요 세계\".*\"좋은 아침\"", reply);
        }

        [Fact]
        public void CallPastTheServersLimitGivesErr1()
        {
            var results = Translate(1, "\"hello\"", "\"hello\"");
            Assert.Equal(0, results[0].err);
            Assert.Equal(1, results[1].err);
        }

        [Fact]
        public void UnquotedTextGivesErr2()
        {
            Assert.Equal(2, Translate(60, "hello")[0].err);
        }
    }
}
