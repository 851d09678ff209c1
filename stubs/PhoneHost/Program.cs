// Stand-in for the phone: starts Secure Pics and reads the user's touches as commands, one a line.
using System;
using PhoneHost;

var phone = new Phone(Console.ReadLine, Console.Out);
while (Console.ReadLine() is { } line && phone.Run(line)) { }
