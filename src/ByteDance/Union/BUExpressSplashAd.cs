/*
 * Offers a splash ad type with two listener setters and a Dispose method whose bodies hold no
 * code, so each call returns without changing anything.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class BUExpressSplashAd
    {
        public void SetSplashInteractionListener(ISplashAdInteractionListener listener)
        {
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        public void Dispose()
        {
        }
    }
}
