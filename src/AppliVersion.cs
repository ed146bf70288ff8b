/*
 * Keeps a version string on a static Instance that is assigned in Awake. getVersion returns a
 * fixed default while no instance exists. setVersion first registers the calling component as
 * Instance when none is set, then overwrites the version.
 */
using UnityEngine;

/// <summary>
/// バージョン情報を扱うクラス
/// </summary>
public class AppliVersion : MonoBehaviour
{
    // PublicVersion
    public string version = "1.0.1";
    public string Develop_AndroidVersion = "1.0.3";
    public string Develop_IOSVersion = "1.0.0";
    public static AppliVersion Instance { get; private set; }

    void Awake()
	{
		this.setInstance();
	}

	private bool setInstance()
	{
		AppliVersion.Instance = this;
		return AppliVersion.Instance != null;
	}

    public static string getVersion()
    {
		if(AppliVersion.Instance == null) {
            return "1.0.0";
        }
        return AppliVersion.Instance.version;
    }

    public void setVersion(string v)
	{
		if(AppliVersion.Instance == null && setInstance() == false) {
            return;
        }
		AppliVersion.Instance.version = v;
    }
}
