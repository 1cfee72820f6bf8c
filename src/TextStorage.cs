using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Storage class for keeping text, which can be larger then 160k. Memory shall be economically saved.
    /// In the current moment, the implementation is the next:
    /// string up to the 20K are kept in memory, other - in the hidden file.
    /// TextStorage serializes/deserializes self-state by serializing/deserializing inner string.
    /// </summary>
    [DataContract]
    public class TextStorage : IDisposable
    {
        /// <summary>
        /// Text longer than 20480 characters goes to a file when the storage type is Undefined.
        /// Shorter text stays in memory.
        /// </summary>
        static private readonly int m_nSizeLimitForMemory = 20 * 1024;
		private StorageType m_StorageType;
		private string m_sPath;
		/// <summary>
		/// The file stream is opened exclusively in HDD mode and then reopened by each load or
		/// save.
		/// </summary>
		private FileStream m_FileStream;
        /// <summary>
        /// Serialized Text.
        /// </summary>
        [DataMember]
        string m_sMemoryText;
        /// <summary>
        /// Serialized IsNull.
        /// </summary>
        [DataMember]
        bool m_bIsNull = true;
        /// <summary>
        /// True while the file's text is held in m_sMemoryText for serializing.
        /// </summary>
        private bool m_bLoadedForSerializing;

		/// <summary>
		/// Constructor for creating.
		/// </summary>
		public TextStorage()
		{
            Init(null, StorageType.Undefined);
		}

        /// <summary>
        /// Constructor for creating.
        /// </summary>
        /// <param name="TypeOfStorage">Type of storage area, which can be (according to enumration): Memory, HDD.</param>
        public TextStorage(StorageType TypeOfStorage)
		{
            Init(null, TypeOfStorage);
		}

        /// <summary>
        /// Constructor for creating.
        /// </summary>
        /// <param name="Path">Path to temp file.</param>
        public TextStorage(String Path)
        {
            Init(Path, StorageType.HDD);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~TextStorage()
		{
			// The finalizer also removes the temp file, so it does not outlive an instance that
			// was never disposed.
			if (m_FileStream != null)
				m_FileStream.Close();
			if (m_sPath != null)
				File.Delete(m_sPath);
		}

        /// <summary>
        /// Text stored in storage. It may be NULL.
        /// </summary>
        public String Text 
        {
            get
            {
                // m_bIsNull is checked first, so a stored null stays separate from an empty
                // string.
                if (m_bIsNull)
                    return null;
                if (m_sMemoryText != null)
                    return m_sMemoryText;
                // A null memory text with m_bIsNull false means the text lives in the file.
                return LoadText();
            }
            set
            {
                // The memory copy is cleared first so a stale value cannot be returned after the
                // storage switches to the file.
                m_bIsNull = (value == null);
                m_sMemoryText = null;
                if (value != null)
                {
					// What is type of storage
					switch(m_StorageType)
					{
						case StorageType.Undefined:
							// If storage is undefined, depending on string, memory or storage is selected.
							if (value.Length > m_nSizeLimitForMemory)
							{
								this.SaveText(value);
							}
							else
							{
								m_sMemoryText = value;
							}
							break;
						case StorageType.Memory:
							m_sMemoryText = value;
							break;
						case StorageType.HDD:
							// Let us write.
							SaveText(value);
							break;
					}
				}
            }
        }

        /// <summary>
        /// With no path given, a temp file name is still generated, so Undefined mode can spill to
        /// disk later.
        /// </summary>
        private void Init(String sPath, StorageType TypeOfStorage)
		{
			if (sPath == null)
			// Temp file name will be generated with temp path.
				m_sPath = CommonPLHelper.GenerateTempFileName();
            else
                m_sPath = sPath;
			m_StorageType = TypeOfStorage;
			// If the file cannot be created, HDD mode falls back to Memory, so every later write
			// stays in memory.
			if (m_StorageType == StorageType.HDD)
			{
				try
				{
					m_FileStream = new FileStream(m_sPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
				}
				catch
				{
					m_StorageType = StorageType.Memory;
				}
			}
		}

		/// <summary>
		/// Loading text from file.
		/// </summary>
		/// <returns>Text from file.</returns>
		private String LoadText()
		{
			// SaveText sets the memory text when writing fails, so the in-memory value wins here.
			if (m_sMemoryText != null) return m_sMemoryText;

			try
			{
				// Let us close current file if it is opened.
				if (m_FileStream != null)
					m_FileStream.Close();
				// Opening with FileShare.None blocks other readers while the file is read. The
				// text is read back as UTF-16, to match SaveText.
				using(FileStream TempFileStream = m_FileStream = new FileStream(m_sPath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
				using(StreamReader sr = new StreamReader(m_FileStream, Encoding.Unicode))
				{
					// Reading
					String sReadString = sr.ReadToEnd();
					sr.Close();
					return sReadString;
				}
			}
			catch
			{
				// On read failure a marker string is returned instead of throwing, so callers
				// always get text.
				return "<!-- IO Error. Can not read string. -->";
			}
		}

		/// <summary>
		/// Save text in file.
		/// </summary>
		/// <param name="sValue">Text to write.</param>
		private void SaveText(String sValue)
		{
			m_sMemoryText = null;
			try
			{
				// Let us close current file if it is opened.
				if (m_FileStream != null)
					m_FileStream.Close();
				// FileMode.Create truncates the file, so each save replaces the previous content
				// completely.
				using(FileStream TempFileStream = m_FileStream = new FileStream(m_sPath, FileMode.Create, FileAccess.Write, FileShare.None))
				using(StreamWriter sw = new StreamWriter(m_FileStream, Encoding.Unicode))
				{
					// Saving
					sw.Write(sValue);
					sw.Close();
				}
			}
			catch
			{
			    // If the write fails, the text is kept in memory and Text still returns it.
			    m_sMemoryText = sValue;
			}
		}

		/// <summary>
		/// Text held in the file goes out through m_sMemoryText while serializing.
		/// </summary>
		[OnSerializing]
		private void OnSerializing(StreamingContext context)
		{
			m_bLoadedForSerializing = !m_bIsNull && m_sMemoryText == null;
			if (m_bLoadedForSerializing)
				m_sMemoryText = LoadText();
		}

		[OnSerialized]
		private void OnSerialized(StreamingContext context)
		{
			if (m_bLoadedForSerializing)
				m_sMemoryText = null;
			m_bLoadedForSerializing = false;
		}

		/// <summary>
		/// Deletes the backing file and resets the instance to the null state, so a later read
		/// returns null.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (m_FileStream != null)
				m_FileStream.Close();
			if (m_sPath != null)
				File.Delete(m_sPath);

			m_FileStream = null;
			m_sPath = null;
			m_sMemoryText = null;
			m_sPath = null;
            m_bIsNull = true;

			return;
		}
	}
} // namespace Quest.Compare.Schema.Common.Pl
