/*
 * Deletes every file under a root directory tree, then removes the subdirectories left empty, and
 * returns how many files it deleted; the root itself is kept.
 */
using System;
using System.IO;
using System.Linq;

namespace ZendaRex.Security;

public sealed class TemporaryFileCleaner
{
    private readonly string _rootDirectory;

    public TemporaryFileCleaner(string rootDirectory)
    {
        if (string.IsNullOrWhiteSpace(rootDirectory))
        {
            throw new ArgumentException("Temporary directory path is required.", nameof(rootDirectory));
        }

        _rootDirectory = rootDirectory;
    }

    public string RootDirectory => _rootDirectory;

    public void EnsureRoot()
    {
        Directory.CreateDirectory(_rootDirectory);
    }

    public int CleanOrphanedFiles()
    {
        if (!Directory.Exists(_rootDirectory))
        {
            return 0;
        }

        var removedFiles = 0;
        // Searches all depths, so files directly in the root are deleted and counted too.
        foreach (var filePath in Directory.EnumerateFiles(_rootDirectory, "*", SearchOption.AllDirectories))
        {
            File.Delete(filePath);
            removedFiles++;
        }

        // Longest paths first puts children before parents, so root/a/b is removed before root/a
        // is checked and found empty.
        foreach (var directoryPath in Directory
                     .EnumerateDirectories(_rootDirectory, "*", SearchOption.AllDirectories)
                     .OrderByDescending(path => path.Length))
        {
            // A non-recursive Directory.Delete throws on a non-empty directory, so any directory
            // that still holds entries is skipped.
            if (!Directory.EnumerateFileSystemEntries(directoryPath).Any())
            {
                Directory.Delete(directoryPath);
            }
        }

        return removedFiles;
    }
}
