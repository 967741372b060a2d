/*
 * Caches one material per shader name, creating it on the first Get and destroying all of them on
 * Dispose.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;
using Shader = UnityEngine.Shader;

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
				var shader = Shader.Find(shaderName);
				if (shader == null)
					throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
				
				// The name keeps only the text after the last '/', so "Hidden/Post FX/Bloom"
				// becomes "PostFX - Bloom"; DontSave keeps it out of saved scenes.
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
				GraphicsUtils.Destroy(material.Value);

			// Once cleared, later Get calls build fresh materials.
			m_Materials.Clear();
		}
	}
}
