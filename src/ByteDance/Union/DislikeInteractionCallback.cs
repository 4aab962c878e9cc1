/*
 * Implements the Android dislike callback interface as a Java proxy and forwards each of its three
 * events to a C# listener. Each call is queued through UnityDispatcher.PostTask rather than made
 * on the listener directly. The lower-case method names match the Java interface so the proxy can
 * route calls to them.
 */
using UnityEngine;

namespace ByteDance.Union
{
    internal sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        private readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener) :
            base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
        {
            this.listener = listener;
        }

        public void onSelected(int position, string value)
        {
            UnityDispatcher.PostTask(() => listener.OnSelected(position, value));
        }

        public void onCancel()
        {
            UnityDispatcher.PostTask(() => listener.OnCancel());
        }

        public void onRefuse()
        {
            UnityDispatcher.PostTask(() => listener.OnRefuse());
        }
    }
}
