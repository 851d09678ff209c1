using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using PhoneHost;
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
            return new Phone(() => Answers.Count > 0 ? Answers.Dequeue() : null, Output);
        }

        protected Phone StartUnlocked()
        {
            var phone = Start();
            Enter(phone, "a", "b", "c");
            Enter(phone, "a", "b", "c");
            return phone;
        }

        protected static void Enter(Phone phone, params string[] cells)
        {
            phone.Swipe(cells);
            phone.Tap("_Ok");
        }

        protected string Do(Action step)
        {
            Output.GetStringBuilder().Clear();
            step();
            return Output.ToString();
        }
    }
}
