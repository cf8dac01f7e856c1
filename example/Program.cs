// The start: does the engine's part for the first scene. It creates the splash screen's object as the
// scene sets it, steps frames until the controller loads its next scene, and prints what it saved.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Reset();
SceneManager.LoadScene("SplashScreen");

var splash = new GameObject("SplashScreenController").AddComponent<SplashScreenController>();
splash.targetFPS = 60;
splash.targetResolution = 720;
splash.timer = 4;

int frames = 0;
while (SceneManager.GetActiveScene().name == "SplashScreen" && frames < 1000)
{
    Host.Step(1f / 60f);
    frames++;
}

Console.WriteLine("Next scene:       " + SceneManager.GetActiveScene().name + " (after " + frames + " frames)");
Console.WriteLine("Character:        " + DataManager.GetCharacter());
Console.WriteLine("Level:            " + DataManager.GetStat(DataManager.level));
Console.WriteLine("Exp to level up:  " + DataManager.GetStat(DataManager.expToLevelUp));
Console.WriteLine("Game energy:      " + DataManager.GetGameEnergy());
Console.WriteLine("Graphics quality: " + PlayerPrefs.GetInt("Graphics Quality"));
Console.WriteLine("Music volume:     " + PlayerPrefs.GetFloat("Music Volume"));
Console.WriteLine("Screen:           " + Screen.width + "x" + Screen.height + " at " + Application.targetFrameRate + " fps");
