// Stand-in for the Unity engine (UnityEngine.ISerializationCallbackReceiver): JsonUtility calls it around (de)serialization.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
