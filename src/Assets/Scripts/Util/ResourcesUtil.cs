using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Util {
    /// <summary> Resourcesで動的に読み込んでいるアセットを扱うユーティリティ </summary>
    public static class ResourcesUtil {
        /// <summary> Resourcesから指定されパスのアセットを非同期で読み込むコルーチン </summary>
        /// <typeparam name="T"> 受け取る戻り値の型 </typeparam>
        /// <param name="path"> Resources直下からの相対パス </param>
        /// <returns> 読み込んだオブジェクト </returns>
        public static IEnumerator LoadAsync<T>(string path) where T : UnityEngine.Object {
            ResourceRequest request = Resources.LoadAsync<T>(path);
            while (!request.isDone) {
                yield return null;
            }
            yield return (T)request.asset;
            yield break;
        }
    }
}
