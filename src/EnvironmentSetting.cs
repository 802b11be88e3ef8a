/*
 * Loads window, content, playback and MQTT settings from localSetting.xml in the data folder,
 * writing a file of defaults first if none exists. It then copies them into static fields for
 * other classes to read. The loaded LocalSetting object is kept so Update can write it back.
 */
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class EnvironmentSetting: MonoBehaviour
{
    public static int ContentWidth;
    public static int ContentHeight;
    public static int WindowWidth;
    public static int WindowHeight;
    public static int WindowLeft;
    public static int WindowTop;
    public static float PlayBack;
    public static string MqttHost;
    public static LocalSetting setting; 
    [XmlRoot("LocalSetting")]
    public class LocalSetting
    {
        public int ContentWidth = 1920;
        public int ContentHeight = 1080;
        public int WindowWidth = 1920;
        public int WindowHeight = 1080;
        public int WindowLeft ;
        public int WindowTop ;
        public float PlayBack = 1f;
        public string MqttHost = "tcp://203.0.113.10:1883";

        /// <summary>
        /// Not public, so XmlSerializer leaves it out of the file; Save() without an argument
        /// writes to the path set by Save(path) or Load.
        /// </summary>
        string path = "";

        public void Save(string path) {
            this.path = path;
            Save();
        }

        public void Save() {
            var serializer = new XmlSerializer(typeof(LocalSetting));
            // FileMode.Create replaces any existing file at the path.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                serializer.Serialize(stream, this);
            }
        }

        public static LocalSetting Load(string path)
        {
            var serializer = new XmlSerializer(typeof(LocalSetting));
            using (var stream = new FileStream(path, FileMode.Open))
            {
                LocalSetting s = serializer.Deserialize(stream) as LocalSetting;
                s.path = path;
                return s;
            }
        }
    }
    public static void Init() {
        string setpath = Path.Combine(Application.dataPath, "localSetting.xml");
        if (!File.Exists(setpath))
        {
            LocalSetting local = new LocalSetting();
            local.Save(setpath);
        }

        setting = LocalSetting.Load(setpath);

        // The copies are taken once, so changing these static fields later does not change
        // setting, and Update saves only values changed on setting itself.
        ContentWidth = setting.ContentWidth;
        ContentHeight = setting.ContentHeight;
        WindowWidth = setting.WindowWidth;
        WindowHeight = setting.WindowHeight;
        WindowLeft = setting.WindowLeft;
        WindowTop = setting.WindowTop;
        PlayBack = setting.PlayBack;
        MqttHost = setting.MqttHost;
    }

    public static void Update() {
        setting.Save();
    }
}
