/*
 * Lists ad slot kinds with explicit numeric values and converts each to the integer passed to
 * Android. The mapping returns the same number as each member's own value, so the switch adds only
 * the check that rejects undefined values.
 */
using System;

namespace ByteDance.Union
{
    public enum AdSlotType
    {
        Banner = 0x00000001,
        InteractionAd = 0x00000002,
        Splash = 0x00000003,
        CachedSplash = 0x00000004,
        Feed = 0x00000005,
        /// <summary>
        /// The values skip 6, so (AdSlotType)6, like any other value not declared here, reaches the
        /// default branch and throws NotSupportedException.
        /// </summary>
        RewardVideo = 0x00000007,
        FullScreenVideo = 0x00000008,
        DrawFeed = 0x00000009,
    }

    internal static class AdSlotTypeAndroid
    {
        public static int ToAndroid(this AdSlotType type)
        {
            switch (type)
            {
                case AdSlotType.Banner:
                    return 1;
                case AdSlotType.InteractionAd:
                    return 2;
                case AdSlotType.Splash:
                    return 3;
                case AdSlotType.CachedSplash:
                    return 4;
                case AdSlotType.Feed:
                    return 5;
                case AdSlotType.RewardVideo:
                    return 7;
                case AdSlotType.FullScreenVideo:
                    return 8;
                case AdSlotType.DrawFeed:
                    return 9;
                default:
                    throw new NotSupportedException($"Unknown AdSlotType: {type}");
            }
        }
    }
}
