/*
 * Loads schema snapshots either from serialized data (file, byte array or stream) or by running a
 * SnapshotLoader against one or several script runners. A stream is first read in the current
 * format through SchemaSnapshot.Create. If that throws, the stream is rewound and handed to the
 * overridable back-compatibility path, which throws by default. Derived classes supply the
 * platform and the loader context used for detection and for live loading.
 */
using System;
using System.IO;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Shared;
using Quest.Shared.Data;
using Quest.Shared.IO;
using Quest.Shared.Processing;
using Quest.Shared.Processing.Threading;
using Quest.Shared.Utils;
using System.Collections.Generic;

namespace Quest.Schema.Common.Snapshot
{
    /// <summary>
    /// Менеджер управления убстановками схемы
    /// </summary>
    public abstract class SnapshotManager : ISnapshotManager
    {
        public abstract SchemaSnapshot CreateDefault(OptionsStorage defaultSnapshotOptions);

        protected abstract ProviderPlatforms Platform { get; }

        protected abstract SnapshotLoaderContext LoaderContext { get; }

        public bool IsSnapshot(string filePath, out SchemaSnapshotPlatform platform)
        {
            try
            {
                // Tries the current format for this platform first.
                if (SchemaSnapshot.CheckPlatform(Platform, filePath, out platform))
                    return true;
                // The out value has to be assigned before falling back to the old-format check.
                platform = null;
                return IsSnapshotBackCompatibility(filePath);
            }
            catch
            {
                // Any exception, including one from the old-format check, is reported as "not a
                // snapshot".
                platform = null;
                return false;
            }
        }

        public SchemaSnapshot Create(string filePath)
        {
            return Create(filePath, null);
        }

        public SchemaSnapshot Create(string filePath, OptionsStorage compatibilityProperties)
        {
            // The file stream is disposed after Create returns or throws.
            using (Stream stream = File.OpenRead(filePath))
                return Create(stream, compatibilityProperties);
        }

        /// <summary>
        /// Создание объекта Снимка схемы на основании массива байтов.
        /// </summary>
        /// <param name="callback">Объект обратной записи.</param>
        /// <param name="binaryArray">Массив байтов, исходя из которого будет формироваться объект схемы.</param>
        /// <returns></returns>
        public SchemaSnapshot Create(ICallBack callback, byte[] binaryArray)
        {
            return Create(callback, binaryArray, null);
        }

        public SchemaSnapshot Create(ICallBack callback, byte[] binaryArray, OptionsStorage metadata)
        {
            // Passed by ref so the helper can substitute the callback instance used below.
            CallBack.InitCallBack(ref callback);
            // GetTempFileName creates an empty file, which is why FileMode.Open below succeeds.
            string tempFile = Path.GetTempFileName();
            SchemaSnapshot res;
            try
            {
                using (Stream stream = StreamHelper.ArrayToStreamAppend(binaryArray, File.Open(tempFile, FileMode.Open, FileAccess.ReadWrite)))
                {
                    // Rewinds so that reading starts at the beginning of the bytes just written.
                    stream.Position = 0;
                    res = Create(stream, metadata);
                }
            }
            finally
            {
                // The temp file is deleted even when Create throws, after the using block has
                // closed the stream.
                PathHelper.SafetyDeleteFile(tempFile);
            }
            // EndProcess is reached only on success; if Create throws, it is not called.
            callback.EndProcess();
            return res;
        }

        public SchemaSnapshot Create(Stream stream, OptionsStorage compatibilityProperties)
        {
            return Create(null, stream, compatibilityProperties);
        }

        public SchemaSnapshot Create(Stream stream)
        {
            // A dataLength of 0 is passed on to the back-compatibility path.
            return Create(null, stream, null, 0);
        }

        public SchemaSnapshot Create(Stream stream, long dataLength)
        {
            return Create(null, stream, null, dataLength);
        }

        public SchemaSnapshot Create(ICallBack callback, Stream stream)
        {
            return Create(callback, stream, null);
        }

        public SchemaSnapshot Create(ICallBack callback, Stream stream, OptionsStorage compatibilityProperties)
        {
            return Create(callback, stream, compatibilityProperties, 0);
        }

        public SchemaSnapshot Create(ICallBack callback, Stream stream, OptionsStorage compatibilityProperties, long dataLength)
        {
            if (ReferenceEquals(stream, null))
                throw new ArgumentNullException("stream");
            if (!stream.CanRead)
                throw new ArgumentException("Can't read from stream. CanRead property is false.", "stream");

            CallBack.InitCallBack(ref callback);
            // Saved because a failed current-format read leaves the stream at some later position.
            long startPosSaver = stream.Position;
            try
            {
                return SchemaSnapshot.Create(stream);
            }
            catch 
            {
                // восстанавливаем потомучто мы сместили его при попытке считать Xml ранее 
                stream.Position = startPosSaver;
            }
            // Reached only after the current-format read threw; every exception there is
            // swallowed.
            return CreateBackCompatibility(callback, stream, compatibilityProperties, dataLength);
        }

        /// <summary>
        /// Метод создаения объекта конкретной версии снимка
        /// </summary>
        /// <param name="callback">Объект обратной связи</param>
        /// <param name="conn">Соединение со схемой и данными</param>
        /// <param name="metadata">Исключения, при формировании снимка</param>
        /// <returns>Объект снимка</returns>
        public SchemaSnapshot Create(ICallBack callback, IScriptRunner conn, OptionsStorage metadata)
        {
            CallBack.InitCallBack(ref callback);

            // A fresh filler receives the loaded data; its Snapshot is the result.
            SchemaSnapshotFiller snapshotFiller = SchemaSnapshot.CreateFiller(Platform, metadata);
            var loader = new SnapshotLoader(Platform, LoaderContext);
            loader.Initialize(conn, snapshotFiller, metadata);
            loader.Run(callback);

            // A loader failure is raised before the abort check, so an aborted and failed run
            // throws instead of returning null.
            if (!loader.Success)
                throw new CallStackSaverException(loader.LastException);

            // A successful but aborted run returns null rather than a partial snapshot.
            if (callback.IsAborted)
                return null;
            return snapshotFiller.Snapshot;
        }

        public IDictionary<T, SchemaSnapshot> CreateInstances<T>(
            ICallBack callBack,
            IDictionary<T, IScriptRunner> conns, 
            OptionsStorage metadata,
            int countOfUsageThreads,
            bool cancelIfOneFail)
        {
            var loaders = new Dictionary<T, SnapshotLoader>(conns.Count);

            // The pool is sized to one process per connection.
            var pool = new ThreadPoolManager<T>(conns.Count, callBack);
            pool.CancelAllIfFailOne = cancelIfOneFail;

            // группируем действия
            foreach (KeyValuePair<T, IScriptRunner> pair in conns)
            {
                var snapshotFiller = SchemaSnapshot.CreateFiller(Platform, metadata);
                var loader = new SnapshotLoader(Platform, LoaderContext);
                loader.Initialize(pair.Value, snapshotFiller, metadata);
                loaders.Add(pair.Key, loader);
                // Each key gets its own filler and loader, and the loader's Run is queued under
                // that key.
                pool.AddProcess(pair.Key, loader.Run);
            }

            // Up to countOfUsageThreads loaders run at once.
            AllCompleteEventArgs<T> args = pool.Run(countOfUsageThreads);
            if (args.retVal == CompleteResult.Fail)
                throw new CallStackSaverException(args.GetException());

            var snapshots = new Dictionary<T, SchemaSnapshot>(conns.Count);
            foreach (KeyValuePair<T,SnapshotLoader> pair in loaders)
            {
                SnapshotLoader snapshotLoader = pair.Value;
                // Each loader is checked even when the pool did not report Fail, and the first
                // failure met while enumerating throws.
                if (!snapshotLoader.Success)
                    throw new CallStackSaverException(snapshotLoader.LastException);
                snapshots.Add(pair.Key, snapshotLoader.Snapshot);
            }
            return snapshots;
        }

        /// <summary>
        /// Подмечает, является ли снимок, снимком, но в старом формате
        /// </summary>
        /// <param name="filePath">Путь к файлу</param>
        /// <returns></returns>
        protected virtual bool IsSnapshotBackCompatibility(string filePath)
        {
            // The default treats no file as an old-format snapshot.
            return false;
        }

        /// <summary>
        /// Метод чтения метаданных старого снимка
        /// </summary>
        /// <param name="fileName">Имя файла со снимком</param>
        /// <returns>Объект с прочитанными свойствами</returns>
        public OptionsStorage ReadMetadataBackCompatibility(string fileName, OptionsStorage compatibilityOptions)
        {
            using (Stream stream = File.OpenRead(fileName))
                return ReadMetadataBackCompatibility(stream, compatibilityOptions);
        }

        public virtual OptionsStorage ReadMetadataBackCompatibility(Stream stream, OptionsStorage compatibilityOptions)
        {
            // The default reports no old-format metadata.
            return null;
        }

        protected virtual SchemaSnapshot CreateBackCompatibility(ICallBack callback, Stream stream, OptionsStorage compatibilityProperties, long dataLength)
        {
            // The default treats any stream not readable in the current format as corrupted.
            throw new ApplicationException("Corrupted snapshot data.");
        }
    }
}
