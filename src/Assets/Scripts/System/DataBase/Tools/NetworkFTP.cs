/*
 * Downloads data with UnityWebRequest inside coroutines run by this MonoBehaviour, so results
 * reach callers only through callbacks. Each request gets a ShamanCertificateHandler bound to the
 * requested URL, which accepts a server certificate only when its chain builds and it matches the
 * host. Text downloads return the body together with the caller's file name; archive downloads
 * return raw bytes. If this component's GameObject is disabled or destroyed mid-request, the
 * coroutine stops and the callback never runs.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class NetworkFTP : MonoBehaviour
    {
        public void LoadScenario(string url, string fileName, Action<string, string> response)
        {
            StartCoroutine(LoadFromServer(url, fileName, response));
        }

        public void LoadZipArhive(string URL, Action<byte[]> respons)
        {
            StartCoroutine(LoadArchiveFromServer(URL, respons));
        }
        private IEnumerator LoadArchiveFromServer(string URL, Action<byte[]> response)
        {
            UnityWebRequest request = UnityWebRequest.Get(URL);

            ShamanCertificateHandler certificateHandler = new ShamanCertificateHandler(URL);
            request.certificateHandler = certificateHandler;

            yield return request.SendWebRequest();

            // Any failure hands null to the callback, so callers must check for null before using
            // the bytes.
            if (request.result == UnityWebRequest.Result.Success)
            {
                response(request.downloadHandler.data);
            }
            else
            {
                response(null);
            }

            // Request and handler are disposed only after the callback has returned, in the same
            // coroutine step.
            request.Dispose();
            certificateHandler.Dispose();
        }
        private IEnumerator LoadFromServer(string url, string fileName, Action<string, string> response)
        {
            Debug.Log("[FTP] Try to load from server: " + url);

            UnityWebRequest request = UnityWebRequest.Get(url);

            ShamanCertificateHandler certificateHandler = new ShamanCertificateHandler(url);
            request.certificateHandler = certificateHandler;

            yield return request.SendWebRequest();

            // On failure both text and file name are null, and the URL and error are logged after
            // the callback runs.
            if (!request.isNetworkError && !request.isHttpError)
            {
                response(request.downloadHandler.text, fileName);
            }
            else
            {
                response(null, null);
                Debug.LogErrorFormat("error request [{0}, {1}]", url, request.error);
            }

            request.Dispose();
            certificateHandler.Dispose();
        }
    }
}
