using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's frames, input and paths are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MathMVP.Tests
{
    /// <summary>
    /// Points Application.streamingAssetsPath at a temporary copy of the questions file.
    /// </summary>
    public abstract class TempAssets : IDisposable
    {
        protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;

        protected TempAssets()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "questions"), Path.Combine(Folder, "questions"));
            Application.streamingAssetsPath = Folder;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
