/*
 * A ScriptableObject asset that stores a build number and build hash as strings.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "buildInfoBundleVersion", menuName = "Build info/Bundle version")]
public class BuildInfoBundleVersionData : ScriptableObject
{
    public string BuildNumber;
    public string BuildHash;
}
