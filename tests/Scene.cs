using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, a new run of the stand-in.</summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Host.Reset();
		Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
		OverWorld.changeMap = false;
		LevelSelect.next = false;
		Menu.lastLevel = false;
		MuteButton.MuteAllSound = false;
	}

	/// <summary>A private field, read as a debugger would.</summary>
	protected static T Field<T>(object target, string name)
	{
		for(System.Type t = target.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if(f != null) return (T)f.GetValue(target);
		}
		throw new KeyNotFoundException(name);
	}

	/// <summary>Runs frames until the condition holds, at most the given game time.</summary>
	protected static void RunUntil(System.Func<bool> condition, float seconds = 30)
	{
		for(float t = 0; t < seconds && !condition(); t += 1 / 60f) Host.Frame();
	}
}
