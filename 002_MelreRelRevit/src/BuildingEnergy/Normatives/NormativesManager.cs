using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;



namespace MelreRel.Revit.BuildingEnergy.Normatives
{
    public class NormativesManager : IDisposable
    {
        private readonly string normativePath;
        XmlSerializer serializer = new XmlSerializer(typeof(NormativesDataset));

        private bool disposedValue;
        private NormativesDataset _normatives;
        public NormativesDataset Normatives
        {
            get
            {
                // Checked on every read, so the getter returns null once the file is gone, even if
                // a dataset is already cached.
                if (!File.Exists(normativePath))
                {
                    return null;
                }
                if (_normatives == null)
                {
                    using (FileStream fsSource = new FileStream(normativePath,
                    FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // If the root element isn't a NormativesDataset, "as" yields null, and the
                        // next read tries the file again.
                        _normatives = serializer.Deserialize(fsSource) as NormativesDataset;
                    }
                }
                return _normatives;
            }

        }

        public NormativesManager(Document document, string normativeFolder)
        {
            normativePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            normativePath = normativeFolder;
            // The folder comes from normativeFolder, and the file name is always Normatives.xml.
            normativePath = Path.Combine(normativePath, "Normatives.xml");
        }

        #region saving/cancelling
        // https://learn.microsoft.com/en-us/dotnet/standard/garbage-collection/implementing-dispose
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // ask to save normatives
                DialogResult dr = MessageBox.Show("Do you want to save changes ?", "Saving", MessageBoxButtons.YesNo);
                if (dr == System.Windows.Forms.DialogResult.Yes && _normatives != null)
                {
                    // FileMode.Create truncates any existing file, so the saved dataset replaces
                    // it entirely; a dataset never read leaves the file as it is.
                    using (FileStream fsSource = new FileStream(normativePath,
                        FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        serializer.Serialize(fsSource, _normatives);
                    }
                }

                // Setting this after the prompt means a repeated Dispose never asks twice.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion



    }
}
