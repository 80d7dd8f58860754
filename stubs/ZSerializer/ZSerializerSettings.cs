// Stands in for the ZSerializer package (third-party Unity save package): the project settings,
// i.e. hooks for Unity component types and the scene groups.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZSerializer
{
    /// <summary>A project hook run after a Unity component's serializer captured or restored it.</summary>
    public class UnityComponentData
    {
        public Type Type;
        public Action<Internal.ZSerializer, Component> OnSerialize;
        public Action<Internal.ZSerializer, Component> OnDeserialize;
    }

    /// <summary>Named set of scenes (build indices); the first is where a new game starts.</summary>
    public class SceneGroup
    {
        public string name;
        public List<int> scenes = new List<int>();
    }

    public class ZSerializerSettings
    {
        public static ZSerializerSettings Instance { get; } = new ZSerializerSettings();

        public List<UnityComponentData> unityComponentDataList = new List<UnityComponentData>();
        public List<SceneGroup> sceneGroups = new List<SceneGroup>();

        /// <summary>Host API: declares (or replaces) a scene group, as the project's settings do.</summary>
        public void AddSceneGroup(string name, params int[] buildIndices)
        {
            sceneGroups.RemoveAll(g => g.name == name);
            sceneGroups.Add(new SceneGroup { name = name, scenes = new List<int>(buildIndices) });
        }

        internal SceneGroup GroupNamed(string name)
        {
            return sceneGroups.Find(g => g.name == name);
        }

        internal SceneGroup GroupOf(int buildIndex)
        {
            return sceneGroups.Find(g => g.scenes.Contains(buildIndex));
        }
    }
}
