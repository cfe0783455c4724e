// Stand-in for the maker's settings framework (namespace TORVILOR): one SettingAsset, given by its
// reader, whose Language the game reads and Setting.Language writes.
using UnityEngine;

namespace TORVILOR
{
    public class SettingAsset : UnityEngine.ScriptableObject
    {
        public SystemLanguage Language = SystemLanguage.English;
    }

    /// <summary>
    /// Gives the one asset of type TAsset, made on first use.
    /// </summary>
    public abstract class IScriptableObjectReader<TReader, TAsset>
        where TReader : IScriptableObjectReader<TReader, TAsset>
        where TAsset : UnityEngine.ScriptableObject
    {
        private static TAsset s_Asset;

        public static TAsset ScriptableObject
        {
            get
            {
                if (s_Asset == null)
                {
                    s_Asset = UnityEngine.ScriptableObject.CreateInstance<TAsset>();
                }
                return s_Asset;
            }
        }
    }

    public class SettingReader : IScriptableObjectReader<SettingReader, SettingAsset>
    {
    }

    public static class Setting
    {
        public static SystemLanguage Language
        {
            get { return IScriptableObjectReader<SettingReader, SettingAsset>.ScriptableObject.Language; }
            set { IScriptableObjectReader<SettingReader, SettingAsset>.ScriptableObject.Language = value; }
        }
    }
}
