using System;
using GoogleTranslate;

namespace Example
{
    // Does the COM client's part: Program <source language> <quoted texts>, e.g. en '"Hello world","thank you"'
    class Program
    {
        static void Main(string[] args)
        {
            IMassTranslate translator = new CMassTranslate();
            int err = 0;
            Console.WriteLine(translator.Translate(args[1], args[0], ref err));
            Console.WriteLine("err " + err);
        }
    }
}
