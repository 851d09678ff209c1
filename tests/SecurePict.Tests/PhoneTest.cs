/*
 * Base for the tests: each instance empties the app's isolated store, collects everything the
 * Phone prints in Output and feeds queued Answers to its prompts. Parallel runs are turned off
 * because every test shares that store, the temp files and Deployment.Current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using PhoneHost;
using StbImageWriteSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SecurePict.Tests
{
    public abstract class PhoneTest
    {
        protected readonly StringWriter Output = new StringWriter();
        protected readonly Queue<string> Answers = new Queue<string>();

        protected PhoneTest()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
        }

        protected Phone Start()
        {
            Output.GetStringBuilder().Clear();
            // Prompts are answered from the queue in order, and an empty queue answers null.
            return new Phone(() => Answers.Count > 0 ? Answers.Dequeue() : null, Output);
        }

        protected Phone StartUnlocked()
        {
            var phone = Start();
            // A first start needs the pattern twice, once to create it and once to confirm it; abc
            // is the pattern the other tests later enter.
            Enter(phone, "a", "b", "c");
            Enter(phone, "a", "b", "c");
            return phone;
        }

        protected static void Enter(Phone phone, params string[] cells)
        {
            phone.Swipe(cells);
            phone.Tap("_Ok");
        }

        protected static void AddAlbum(Phone phone, string name)
        {
            phone.Click("add");
            phone.Type("SearchField", name);
        }

        protected static string Picture(int width, int height, bool jpeg = false)
        {
            var path = Path.Combine(Path.GetTempPath(), $"{width}x{height}." + (jpeg ? "jpg" : "png"));
            using var file = File.Create(path);
            if (jpeg)
                new ImageWriter().WriteJpg(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, file, 90);
            else
                new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, file);
            return path;
        }

        protected string Do(Action step)
        {
            // Clearing first leaves only what this step printed.
            Output.GetStringBuilder().Clear();
            step();
            return Output.ToString();
        }
    }
}
