// Replacement for MqttLib, handing on to MQTTnet: only the members that MqttHelper calls.
using System;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Protocol;

namespace MqttLib;

public enum QoS
{
    FireAndForget
}

public delegate void ConnectionDelegate(object sender, EventArgs e);

public delegate bool PublishArrivedDelegate(object sender, PublishArrivedArgs e);

public class PublishArrivedArgs
{
    public string Topic, Payload;
}

public interface IMqtt
{
    bool IsConnected { get; }
    event ConnectionDelegate Connected, ConnectionLost;
    event PublishArrivedDelegate PublishArrived;
    void Connect(bool cleanStart);
    void Disconnect();
    void Subscribe(string topic, QoS qos);
    void Publish(string topic, string payload, QoS qos, bool retain);
}

public static class MqttClientFactory
{
    public static IMqtt CreateClient(string connString, string clientId, string username, string password)
    {
        Uri uri = new Uri(connString);
        return new MqttClient(new MqttClientOptionsBuilder().WithTcpServer(uri.Host, uri.Port).WithClientId(clientId).WithCredentials(username, password));
    }
}

class MqttClient : IMqtt
{
    IMqttClient client = new MQTTnet.MqttClientFactory().CreateMqttClient();
    MqttClientOptionsBuilder options;
    bool disconnecting;

    public event ConnectionDelegate Connected, ConnectionLost;
    public event PublishArrivedDelegate PublishArrived;

    public MqttClient(MqttClientOptionsBuilder options)
    {
        this.options = options;
        client.DisconnectedAsync += e =>
        {
            if (e.ClientWasConnected && !disconnecting)
                ConnectionLost?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        };
        client.ApplicationMessageReceivedAsync += e =>
        {
            PublishArrived?.Invoke(this, new PublishArrivedArgs { Topic = e.ApplicationMessage.Topic, Payload = e.ApplicationMessage.ConvertPayloadToString() });
            return Task.CompletedTask;
        };
    }

    public bool IsConnected => client.IsConnected;

    public void Connect(bool cleanStart)
    {
        disconnecting = false;
        client.ConnectAsync(options.WithCleanStart(cleanStart).Build()).GetAwaiter().GetResult();
        Connected?.Invoke(this, EventArgs.Empty);
    }

    public void Disconnect()
    {
        disconnecting = true;
        client.DisconnectAsync().GetAwaiter().GetResult();
    }

    public void Subscribe(string topic, QoS qos)
    {
        client.SubscribeAsync(topic, (MqttQualityOfServiceLevel)qos).GetAwaiter().GetResult();
    }

    public void Publish(string topic, string payload, QoS qos, bool retain)
    {
        client.PublishStringAsync(topic, payload, (MqttQualityOfServiceLevel)qos, retain).GetAwaiter().GetResult();
    }
}
