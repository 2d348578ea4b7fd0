/*
 * Creates post-processing materials on demand and caches them by shader name, so each shader gets
 * one material until Dispose destroys them all and empties the cache.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                // An unknown shader name throws before anything is cached, so a later call tries
                // the lookup again.
                var shader = Shader.Find(shaderName);

                if (shader == null)
                {
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }

                // The name keeps only the part after the last slash, so a shader named Hidden/Blur
                // gives "PostFX - Blur". With no slash, LastIndexOf returns -1 and the whole name
                // is used. DontSave keeps the material out of saved scenes and out of automatic
                // unloading, which leaves its destruction to Dispose.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials)
            {
                GraphicsUtils.Destroy(material.Value);
            }

            m_Materials.Clear();
        }
    }
}
