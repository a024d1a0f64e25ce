// Stand-in for the SocialConnector plug-in: the phone's share sheet. Prints what it would share.
using System;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string textureUrl) =>
            Console.WriteLine($"shared: text \"{text}\", url \"{url}\", image {textureUrl}");
    }
}
