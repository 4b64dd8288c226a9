// Stand-in device: starts the app as Android would (application, then the launcher activity)
// and takes typed commands, printing the screen after each. Not part of the app.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using AndroidDevice = Android.Host.Device;

var phone = false;
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--phone")
    {
        phone = true;
    }
    else if (args[i] == "--api" && i + 1 < args.Length)
    {
        Environment.SetEnvironmentVariable("ZENDENIX_API_URL", args[++i]);
    }
}

AndroidDevice.IsTablet = !phone;
AndroidDevice.Landscape = !phone;
AndroidDevice.Start(typeof(ZENDENIX.Mobile.Droid.Application).Assembly);
Settle();
Console.WriteLine(AndroidDevice.Dump());

string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0)
    {
        continue;
    }

    try
    {
        switch (parts[0])
        {
            case "quit":
                return;
            case "dump":
                break;
            case "tap":
                AndroidDevice.Tap(parts[1]);
                break;
            case "type":
                AndroidDevice.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                break;
            case "check":
                AndroidDevice.Check(parts[1]);
                break;
            case "seek":
                AndroidDevice.Seek(parts[1], int.Parse(parts[2], CultureInfo.InvariantCulture));
                break;
            case "pick":
                AndroidDevice.Pick(parts[1], int.Parse(parts[2], CultureInfo.InvariantCulture));
                break;
            case "item":
                AndroidDevice.Item(parts[1], int.Parse(parts[2], CultureInfo.InvariantCulture));
                break;
            case "stroke":
                AndroidDevice.Stroke(parts[1], parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',')).Select(p => ((float)Number(p[0]), (float)Number(p[1]))).ToArray());
                break;
            case "pan":
                AndroidDevice.Pan(parts[1], Number(parts[2].Split(' ')[0]), Number(parts[2].Split(' ')[1]));
                break;
            case "drag":
                AndroidDevice.DragMarker(parts[1], Number(parts[2].Split(' ')[0]), Number(parts[2].Split(' ')[1]));
                break;
            case "marker":
                AndroidDevice.TapMarker(parts[1], parts[2]);
                break;
            case "back":
                AndroidDevice.Back();
                break;
            case "location":
                AndroidDevice.SetLocation(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
                break;
            case "deny":
                AndroidDevice.GrantPermissions = false;
                break;
            case "grant":
                AndroidDevice.GrantPermissions = true;
                break;
            case "result":
                AndroidDevice.AnswerResult(parts[1].Equals("OK", StringComparison.OrdinalIgnoreCase) ? Result.Ok : Result.Canceled);
                break;
            default:
                Console.WriteLine($"unknown command: {parts[0]}");
                continue;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"! {e.GetType().Name}: {e.Message}");
    }

    Settle();
    Console.WriteLine(AndroidDevice.Dump());
}

static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

// Background work (API calls) gets a moment to finish before the screen is printed.
static void Settle() => Thread.Sleep(700);
