/*
 * Global Bolt listener that connects Dissonance voice to Bolt. At startup it registers the data
 * token, opens an unreliable "Voice" stream channel and instantiates the setup prefab. After that
 * it forwards stream data and Dissonance events to BoltCommsNetwork.singleton, cleans up on
 * shutdown and disconnection, and copies talking state into player state.
 */
using Bolt;
using UnityEngine;
using UdpKit;
using Dissonance.Integrations.BoltDissonance;

[BoltGlobalBehaviour]
public class DissonanceBoltGlobalBehaviour : GlobalEventListener
{
    /// <summary>
    /// Set in BoltStartBegin; StreamDataReceived compares each incoming packet's channel with it to
    /// pick out voice data.
    /// </summary>
    public static UdpChannelName voiceChannel;


    #region metodos Bolt otra version
    public override void BoltStartBegin()
    {
        //Registrar tipo de token en bolt de DissonanceBoltDataToken
        BoltNetwork.RegisterTokenClass<DissonanceBoltDataToken>();

        // Stream data on this unreliable channel may be lost, while reliable packets arrive
        // through DissonanceEvents instead.
        voiceChannel = BoltNetwork.CreateStreamChannel("Voice", UdpChannelMode.Unreliable, 1);

        //Creamos todos los gameObjects agenos a Dissonance necesarios para jugar con los Events
        UnityEngine.Object.Instantiate(Resources.Load("Voip/DissonanceSetup") as GameObject);
    }

    public override void BoltShutdownBegin(AddCallback registerDoneCallback)
    {
        // The null check covers a shutdown that happens before BoltCommsNetwork exists.
        if(BoltCommsNetwork.singleton != null) UnityEngine.Object.Destroy(BoltCommsNetwork.singleton.gameObject);
    }
    #endregion

    public override void Connected(BoltConnection connection)
    {
        // Each new connection gets a stream bandwidth of 1024 * 20 = 20480.
        connection.SetStreamBandwidth(1024 * 20);
    }

    public override void Disconnected(BoltConnection connection)
    {
        // Only the server reports disconnections to BoltCommsNetwork.
        if (BoltNetwork.isServer && BoltCommsNetwork.singleton  != null)
        {
            BoltCommsNetwork.singleton.Server_PlayerDisconected(connection);
        }
    }

    public override void StreamDataReceived(BoltConnection connection, UdpStreamData data)
    {
        if (voiceChannel.Equals(data.Channel))
        {
            BoltCommsNetwork.singleton.UnreliablePacketReceived(connection, data.Data);
        }
    }

    #region Metodos Event
    public override void OnEvent(DissonanceEvents evnt)
    {
        // Casts the token to the class registered in BoltStartBegin and passes its data on with
        // the sending connection.
        BoltCommsNetwork.singleton.ReliablePacketReceived(evnt.RaisedBy, ((DissonanceBoltDataToken)evnt.DissonanceDataToken).data);        
    }

    public override void OnEvent(IsTalkingEvent evnt)
    {
        PlayerManager SenderPlayerManager = Manager.singleton.FindPlayerManagerByConnection(evnt.RaisedBy);

        // Copies the sender's talking flag into the state of that sender's PlayerManager.
        SenderPlayerManager.state.talkingChannel = evnt.isTalking;
    }
    #endregion


}
