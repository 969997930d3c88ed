// The start: does the engine's part for scene 0 ("StartScreen") against the server stand-in on 127.0.0.1, and prints the log.
using System;
using System.Globalization;
using System.Threading;
using DarkRift.Client.Unity;
using DarkRift.Server;
using FenneFen.Shared;
using FenneFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Invariant culture on both the current and the default thread culture keeps the formatting of
// numbers and text in the log the same on any machine.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
using var server = new TestServer();
Console.WriteLine("Server stand-in listening on 127.0.0.1:" + server.Port);

SceneManager.BuildScenes.Add("StartScreen");
SceneManager.Builders["StartScreen"] = () =>
{
    var network = new GameObject("Network") { tag = "Network" };
    var client = network.AddComponent<UnityClient>();
    client.Port = server.Port;
    var accounts = network.AddComponent<AccountsManager>();
    accounts.Email1 = new GameObject("Email").AddComponent<InputField>();
    accounts.RememberMe = new GameObject("Remember Me").AddComponent<Toggle>();
    accounts.IncorectCredentialsPopUp = new GameObject("Popup").AddComponent<TEMPDualTextSetter>();
    accounts.FailToConnectScreen = new GameObject("Fail To Connect");
    accounts.FailToConnectScreen.transform.SetParent(network.transform);
};
SceneManager.Start("StartScreen");

// Frames in real time until the client has asked the server for its AES key.
ReceivedMessage keyRequest = null;
// At most 300 frames with 16 ms sleeps, about five seconds, stopping as soon as a key request has
// arrived.
for (int frame = 0; frame < 300 && keyRequest == null; frame++)
{
    Engine.Step(1f / 60f);
    Thread.Sleep(16);
    // Array.Find gives null when nothing matches, so the loop keeps going.
    keyRequest = Array.Find(server.Received, m => m.Tag == Tags.AESKeyRequest);
}

Console.WriteLine(keyRequest == null
    ? "No key request reached the server."
    : "Server received AESKeyRequest from client " + keyRequest.ClientID + ":\n" + keyRequest.GetReader().ReadString());
// The exit code is 0 when the request arrived and 1 when it did not.
return keyRequest == null ? 1 : 0;
