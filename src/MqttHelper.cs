/*
 * Connects to the MQTT broker named in EnvironmentSetting, subscribes to the braranor/270/vr
 * topics and hands incoming open and control payloads to Scene from the main loop. The arrival
 * handler only stores one message and sets a flag, and Update then dispatches it and clears the
 * flag. Q and E publish sample payloads to the same topics.
 */
using MqttLib;
using System;
using UnityEngine;

public class MqttHelper : MonoBehaviour
{
    private string host = "tcp://203.0.113.10:1883";
    private string user = "<MQTT_USER>";
    private string pwd = "<MQTT_PASSWORD>";

    string openSample = "{\"type\":0,\"path\":\"C:/Users/User/Downloads/臺灣府城隍廟/臺灣府城隍廟_01.jpg\",\"title\":\"title\",\"body\":\"body\"}";

    string controlSample = "{\"dir\":1,\"PlayOrPause\":false,\"ChangeSide\":false,\"f\":0}";

    private IMqtt _client;
    bool isInvoke = false;
    string data;
    string topic;

    void Start()
    {
        _client = MqttClientFactory.CreateClient(EnvironmentSetting.MqttHost, Guid.NewGuid().ToString(), this.user, this.pwd);
        _client.Connected += new ConnectionDelegate(_client_Connected);
        _client.ConnectionLost += new ConnectionDelegate(_client_ConnectionLost);
        _client.PublishArrived += new PublishArrivedDelegate(_client_PublishArrived);

        Debug.Log("Client connecting\n");
        _client.Connect(true);
    }

    void OnDisable()
    {
        Stop();
    }

    void OnApplicationQuit()
    {
        Stop();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
            this.Publish("braranor/270/vr/open", openSample);
        if (Input.GetKeyDown(KeyCode.E))
            this.Publish("braranor/270/vr/control", controlSample);
        // Tries to reconnect on every frame while the client reports no connection.
        if( !_client.IsConnected )
            _client.Connect(true);

        if (isInvoke) {
            // Topics other than the two below clear the flag without any action.
            switch (topic)
            {
                case "braranor/270/vr/open":
                    print(data);
                    Scene.Instance.Open(data);
                    break;
                case "braranor/270/vr/control":
                    Scene.Instance.Control(data);
                    break;
            }

            isInvoke= false;
        }
    }

    private bool _client_PublishArrived(object sender, PublishArrivedArgs e)
    {
        // Keeps only one pending message, so anything arriving before Update has dispatched the
        // stored one is dropped.
        if (!isInvoke) {
            data = e.Payload;
            topic = e.Topic;
            isInvoke = true;
        }
        return true;
    }

    void _client_ConnectionLost(object sender, EventArgs e)
    {
        Debug.Log("Client connection lost\n");
    }

    void _client_Connected(object sender, EventArgs e)
    {
        Debug.Log("Client connected\n");
        // The wildcard covers both the open and control topics that Update dispatches.
        _client.Subscribe("braranor/270/vr/#", MqttLib.QoS.FireAndForget);
    }

    void Stop()
    {
        if (_client.IsConnected)
        {
            Debug.Log("Client disconnecting\n");
            _client.Disconnect();
            Debug.Log("Client disconnected\n");
        }
    }

    public void Publish(string topic,string msg)
    {
        if (_client.IsConnected)
            _client.Publish(topic, msg, MqttLib.QoS.FireAndForget, false);
    }
}

/// <summary>
/// Shape of the open payload that Scene.Open parses with JsonUtility; the field names must match
/// the JSON keys.
/// </summary>
[Serializable]
public class MqttOpen {
    public string title;
    public string thumb;
    public int type;
    public string path;
    public string body;
}
