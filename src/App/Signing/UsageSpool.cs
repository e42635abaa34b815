/*
 * Buffers usage records in memory and moves them through a per-license spool directory under
 * common application data to a remote endpoint. A flush loop runs every 10 seconds and writes
 * queued records as lines into a new uniquely named file. A cleanup loop runs every 60 seconds,
 * parses each spool file, posts its records in batches and deletes it. The constructor and both
 * loops serialize on an exclusive handle to the receipt file. Tampering is judged by whether the
 * directory's creation time still equals the oldest spool file's creation time, which RebaseClock
 * restores after each locked pass.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Icon.Elements.Licensing;
using Newtonsoft.Json;

namespace App.Signing
{
    public class UsageSpool
    {
        /// <summary>
        /// Filled by Record and by failed SendRecordsAsync calls, and drained only by the flush
        /// loop; the concurrent queue lets these run on different threads.
        /// </summary>
        private ConcurrentQueue<UsageRecord> usageRecords = new ConcurrentQueue<UsageRecord>();
        private string license;
        private string dirPath;
        private string receiptFile;
        private TimeSpan timeout;
        /// <summary>
        /// Set by the constructor and latched to true by the cleanup loop. While true,
        /// IsSpoolHealthy returns false.
        /// </summary>
        private bool tamperDetected;
        private bool tamperDetectedAndLogged;
        /// <summary>
        /// Serves both as the missing-directory state and as its logged-once flag.
        /// </summary>
        private bool clockTampered;
        private bool clockTamperedAndLogged;
        private CancellationTokenSource cancellationTokenSource;
        private Task recordUsageTask;
        private Task submitReceiptsTask;

        public UsageSpool(string license, TimeSpan timeout)
        {
            this.license = license;
            this.timeout = timeout;
            this.dirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppStrings.DataRootDirectory(), AppStrings.TamperEvidentDirectory(), AppStrings.LicensingDirectory(), license);
            this.receiptFile = Path.Combine(dirPath, AppStrings.Receipt());

            // The temp marker is created together with the directory. If the directory is later
            // gone but the marker remains, the constructor returns without locking or checking,
            // and IsSpoolHealthy reports false from then on.
            if (!Directory.Exists(dirPath))
            {
                var tempFile = GetTempFile();

                if (File.Exists(tempFile))
                {
                    return;
                }

                Directory.CreateDirectory(dirPath);
                using (File.Create(tempFile)) { }
            }

            FileStream lockFile;

            // Blocks until another holder releases the receipt file, retrying every 100 ms with no
            // upper bound.
            while ((lockFile = Lock()) == null)
            {
                Thread.Sleep(100);
            }

            try
            {
                HasTamperingOccurred();
            }
            finally
            {
                Unlock(lockFile);
            }
        }

        // This lock also ensures that there is only one process per machine that submits receipts to the server.
        private FileStream Lock()
        {
            try
            {
                // FileShare.None makes a second open fail while this handle lives. FileMode.Create
                // also truncates the receipt file, and any exception counts as lock not taken.
                return new FileStream(receiptFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            }
            catch
            {
                return null;
            }
        }

        private void Unlock(FileStream fileStream)
        {
            fileStream.Dispose();
        }

        private string GetTempFile()
        {
            string fileName;

            using (SHA256 algorithm = new SHA256Managed())
            {
                // Takes the first 10 bytes of the hash, which encode to 16 Base64 characters, so
                // the same user always gets the same marker name.
                fileName = Convert.ToBase64String(algorithm.ComputeHash(Encoding.UTF8.GetBytes(AppStrings.Salt() + Environment.UserName)), 0, 10);
            }

            return Path.Combine(Path.GetTempPath(), fileName);
        }

        private FileStream OpenTamperEvidentFile()
        {
            string tempPath = dirPath;
            string toPath = Path.Combine(tempPath, Guid.NewGuid().ToString());

            do
            {
                try
                {
                    // CreateNew refuses to overwrite. An IOException whose message lacks the
                    // AlreadyExists text propagates to the caller.
                    return new FileStream(toPath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                }
                catch (IOException ex)
                {
                    if (!ex.Message.Contains(AppStrings.AlreadyExists()))
                    {
                        throw;
                    }
                }
            }
            while (true);
        }

        public void Record(UsageRecord record)
        {
            usageRecords.Enqueue(record);
        }

        /// <summary>
        /// Ignores the receipt file. With no spool files the result is false; otherwise any
        /// difference, such as a directory at 09:00 and an oldest file at 10:00, flags tampering.
        /// </summary>
        private void HasTamperingOccurred()
        {
            DateTime? oldestStartTime = null;

            foreach (var file in Directory.EnumerateFiles(dirPath))
            {
                if (Path.GetFileName(file) == AppStrings.Receipt())
                {
                    continue;
                }

                DateTime startTime = File.GetCreationTimeUtc(file);

                if (oldestStartTime == null || startTime < oldestStartTime)
                {
                    oldestStartTime = startTime;
                }
            }

            tamperDetected = oldestStartTime != null && Directory.GetCreationTimeUtc(dirPath) != oldestStartTime.Value;
        }

        private void RebaseClock()
        {
            DateTime? oldestStartTime = null;

            foreach (var file in Directory.EnumerateFiles(dirPath))
            {
                if (Path.GetFileName(file) == AppStrings.Receipt())
                {
                    continue;
                }

                DateTime startTime = File.GetCreationTimeUtc(file);

                if (oldestStartTime == null || startTime < oldestStartTime)
                {
                    oldestStartTime = startTime;
                }
            }

            // Without spool files the directory time is left as it was. A failed set leaves a
            // mismatch that the next tamper check will flag.
            if (oldestStartTime != null)
            {
                try
                {
                    Directory.SetCreationTimeUtc(dirPath, oldestStartTime.Value);
                }
                catch
                {
                    // Hide the exception
                }
            }
        }

        public bool IsSpoolHealthy()
        {
            if (!Directory.Exists(dirPath))
            {
                // Logs once per outage; reaching the line below resets the flag, so a later loss
                // of the directory logs again.
                if (!clockTampered)
                {
                    Trace.TraceError(AppStrings.LicenseUsageReportsDisabledClockTamperedRevert());
                    clockTampered = true;
                }
                return false;
            }

            clockTampered = false;

            if (tamperDetected)
            {
                if (!tamperDetectedAndLogged)
                {
                    Trace.TraceError(AppStrings.LicenseUsageReportingDisabledTampering());
                    tamperDetectedAndLogged = true;
                }
                return false;
            }

            tamperDetectedAndLogged = false;

            // Because RebaseClock keeps the directory time equal to the oldest unsent file, this
            // test means that file is older than the timeout. Take(20) stops counting at 20, so a
            // one-day timeout with 20 files and an oldest file two days old fails here.
            if (DateTime.UtcNow - Directory.GetCreationTimeUtc(dirPath) > timeout && Directory.EnumerateFiles(dirPath).Take(20).Count() == 20)
            {
                if (!clockTamperedAndLogged)
                {
                    Trace.TraceError(AppStrings.LicenseUsageReportsDisabledClockTamperedRestore());
                    clockTamperedAndLogged = true;
                }
                return false;
            }

            clockTamperedAndLogged = false;

            return true;
        }

        public async Task SendRecordsAsync(IEnumerable<UsageRecord> records)
        {
            try
            {
                // On failure the same records go back to the queue, and the flush loop writes them
                // to disk on its next pass.
                await SubmitAsync(new RecordUsageRequest { records = records.ToList() }).ConfigureAwait(false);
            }
            catch
            {
                // Submission failed so put records back
                foreach(var record in records)
                {
                    usageRecords.Enqueue(record);
                }
            }
        }

        public void Start()
        {
            cancellationTokenSource = new CancellationTokenSource();
            recordUsageTask = FlushLoopAsync(cancellationTokenSource.Token);
            submitReceiptsTask = CleanupLoopAsync(cancellationTokenSource.Token);
        }

        public void Stop()
        {
            // Requires an earlier Start. Each loop still makes one last pass after cancellation
            // before Wait returns.
            cancellationTokenSource.Cancel();
            recordUsageTask.Wait();
            submitReceiptsTask.Wait();
        }

        public async Task FlushLoopAsync(CancellationToken cancellationToken)
        {
            bool cancelled = false;

            while (!cancelled)
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(10), cancellationToken);
                }
                catch (TaskCanceledException)
                {
                    // Run the loop one more time before stopping
                    cancelled = true;
                }

                // Skipping here also skips RebaseClock, so an idle spool does not touch the
                // directory time.
                if (usageRecords.IsEmpty)
                {
                    // Don't take the lock
                    continue;
                }

                // Discard the writes if we were unable to acquire the lock
                FileStream lockFile;
                // When the lock is busy, records stay in the queue for the next pass. On the final
                // pass after cancellation, no further pass follows.
                if ((lockFile = Lock()) != null)
                {
                    try
                    {
                        using (FileStream tempFile = OpenTamperEvidentFile())
                        using (StreamWriter writer = new StreamWriter(tempFile))
                        {
                            // Drains everything queued at this moment into one file, so each pass
                            // adds at most one spool file.
                            while (usageRecords.TryDequeue(out var usageRecord))
                            {
                                WriteRecord(writer, usageRecord);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning(AppStrings.AccessingLicenseUsageStorageFailedDueTo() + ex.Message);
                    }
                    finally
                    {
                        // Runs after the write, even a failed one, so a newly created first file
                        // sets the directory time rather than later raising a tamper mismatch.
                        RebaseClock();
                        Unlock(lockFile);
                    }
                }
            }
        }

        private void WriteRecord(TextWriter writer, UsageRecord usageRecord)
        {
            // The cleanup loop reads each line back as start ticks, end ticks, hash and tag split
            // on tabs. The tag therefore loses its Tab and LineBreak characters, so a line always
            // parses into those four fields.
            writer.WriteLine(AppStrings.RecordLineFormat(), usageRecord.start_time.UtcTicks, usageRecord.end_time.UtcTicks, usageRecord.hash, usageRecord.tag.Replace(AppStrings.Tab(), AppStrings.Blank()).Replace(AppStrings.LineBreak(), AppStrings.Blank()));
        }

        public async Task CleanupLoopAsync(CancellationToken cancellationToken)
        {
            bool cancelled = false;

            while (!cancelled)
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(60), cancellationToken);
                }
                catch (TaskCanceledException)
                {
                    // Run the loop one more time before stopping
                    cancelled = true;
                }

                // With no directory there is nothing to submit, and the lock file cannot be
                // created either.
                if (!Directory.Exists(dirPath))
                {
                    continue;
                }

                // Discard the proactive submissions if we were unable to acquire the exclusive lock.
                FileStream lockFile;
                if ((lockFile = Lock()) != null)
                {
                    // Collects the oldest creation time before any file is deleted, so it reflects
                    // the state at the start of this pass.
                    DateTime? dirCreationTime = null;
                    try
                    {
                        foreach (var file in Directory.EnumerateFiles(dirPath))
                        {
                            if (Path.GetFileName(file) == AppStrings.Receipt())
                            {
                                continue;
                            }

                            DateTime fileCreationTime = File.GetCreationTimeUtc(file);

                            if (dirCreationTime == null || fileCreationTime < dirCreationTime)
                            {
                                dirCreationTime = fileCreationTime;
                            }

                            try
                            {
                                // FileShare.None stops any other reader while the file is being
                                // submitted.
                                using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                                using (var reader = new StreamReader(fileStream))
                                {
                                    var recordUsageRequest = new RecordUsageRequest
                                    {
                                        records = new List<UsageRecord>()
                                    };
                                    string line;

                                    while ((line = await reader.ReadLineAsync()) != null)
                                    {
                                        var elems = line.Split(new[] { '\t' }, 4);

                                        // The split is capped at four parts, and lines with fewer
                                        // parts or with non-numeric ticks are skipped without
                                        // failing the file.
                                        if (elems.Length < 4 || !long.TryParse(elems[0], out var startTimeTicks)
                                                             || !long.TryParse(elems[1], out var endTimeTicks))
                                        { continue; }

                                        recordUsageRequest.records.Add(new UsageRecord
                                        {
                                            license = this.license,
                                            hash = elems[2],
                                            tag = elems[3],
                                            start_time = new DateTimeOffset(startTimeTicks, TimeSpan.Zero),
                                            end_time = new DateTimeOffset(endTimeTicks, TimeSpan.Zero)
                                        });

                                        // A file of 2,500 valid lines is sent as batches of 1000,
                                        // 1000 and 500; the list is cleared after each full batch.
                                        if (recordUsageRequest.records.Count == 1000)
                                        {
                                            await SubmitAsync(recordUsageRequest);
                                            recordUsageRequest.records.Clear();
                                        }
                                    }

                                    if (recordUsageRequest.records.Count != 0)
                                    {
                                        await SubmitAsync(recordUsageRequest);
                                    }
                                }

                                // Runs only after every batch succeeded. Any failure keeps the
                                // file, and a later pass reads it again from the start.
                                File.Delete(file);
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceWarning(AppStrings.ReportingUsageFailedDueTo() + ex.Message);
                            }
                        }
                    }
                    finally
                    {
                        // Compares the oldest file seen this pass with the directory time. Any
                        // difference latches tamperDetected, which only the constructor
                        // recomputes.
                        if (dirCreationTime != null && dirCreationTime.Value != Directory.GetCreationTimeUtc(dirPath))
                        {
                            tamperDetected = true;
                        }

                        RebaseClock();
                        Unlock(lockFile);
                    }
                }
            }
        }

        private async Task SubmitAsync(RecordUsageRequest recordUsageRequest)
        {
            var serializedString = JsonConvert.SerializeObject(recordUsageRequest);
            var request = (HttpWebRequest)WebRequest.Create(AppStrings.Endpoint());
            request.Method = AppStrings.Method();

            // Disposing the writer closes the deflate stream and flushes the compressed body
            // before the response is requested.
            using (var writer = new StreamWriter(new DeflateStream(await request.GetRequestStreamAsync().ConfigureAwait(false), CompressionMode.Compress)))
            {
                writer.Write(serializedString);
            }
            // Any status other than 200 raises an exception, which callers treat as a failed
            // submission.
            if (((HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false)).StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(AppStrings.DidNotReceiveTheExpectedReplyFromTheServer());
            }
        }
    }
}
