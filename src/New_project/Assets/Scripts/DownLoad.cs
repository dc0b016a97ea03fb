/*
 * Coroutines that fetch a URL with WWW, wait until it finishes, and pass it to a callback, which
 * also receives failed requests. load disposes the WWW after the callback returns, so the callback
 * must not keep it; loadNoDispose leaves disposal to the caller.
 */
using System.Collections;
using UnityEngine;

public class DownLoad
{
    public delegate void HandleFinishDownload(WWW www);

    public static IEnumerator load(string url, HandleFinishDownload finishFun)
    {
        WWW _download = new WWW(url);
        yield return _download;

        if (finishFun != null)
        {
            finishFun(_download);
        }

        _download.Dispose();
        _download = null;
    }

    public static IEnumerator loadNoDispose(string url, HandleFinishDownload finishFun)
    {
        WWW _download = new WWW(url);
        yield return _download;

        if (finishFun != null)
        {
            finishFun(_download);
        }
    }
}
