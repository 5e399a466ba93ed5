/*
 * Checks the helper classes on their own: the Cryptographer round trip, reading and writing file
 * chunks by index and offset with ChunkyFile, ToUnit conversions, and AsyncUtils.WaitUntilTrue
 * with and without a timeout.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoUpdater;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void CryptographerDecryptsWhatItEncryptedAndRefusesANullKey()
    {
        string encrypted = Cryptographer.Encrypt("secret password", "key");

        Assert.NotEqual("secret password", encrypted);
        Assert.Equal("secret password", Cryptographer.Decrypt(encrypted, "key"));
        Assert.Null(Cryptographer.Encrypt("secret password", null));
    }

    [Fact]
    public async Task ChunkyFileReadsEveryChunkAtItsOffsetAndWritesAtAnOffset()
    {
        string path = Path.GetTempFileName();
        byte[] content = Enumerable.Range(0, 10).Select(i => (byte) i).ToArray();
        File.WriteAllBytes(path, content);

        // With 10 bytes and chunks of 4, indices 0, 1 and 2 start at 0, 4 and 8. The last chunk
        // holds only the final 2 bytes, so joining the chunks gives back the whole file.
        var chunks = new[] { await ChunkyFile.ReadChunk(path, 0, 4), await ChunkyFile.ReadChunk(path, 1, 4), await ChunkyFile.ReadChunk(path, 2, 4) };
        Assert.Equal(new long[] { 0, 4, 8 }, chunks.Select(chunk => chunk.Item2));
        Assert.Equal(content, chunks.SelectMany(chunk => chunk.Item1));

        // Writing 2 bytes at offset 3 replaces bytes 3 and 4 in place, and the file keeps its
        // length of 10.
        Assert.True(await ChunkyFile.WriteChunk(path, new byte[] { 42, 43 }, 3));
        Assert.Equal(new byte[] { 0, 1, 2, 42, 43, 5, 6, 7, 8, 9 }, File.ReadAllBytes(path));
    }

    [Fact]
    public async Task ChunkyFileRefusesAMissingFileANegativeIndexAndAnEmptyChunk()
    {
        // GetTempFileName creates an empty file, so only the .missing path is absent.
        string path = Path.GetTempFileName();

        // A missing file, a negative index and a zero chunk size each give the pair (null, -1).
        Assert.Equal((null, -1), await ChunkyFile.ReadChunk(path + ".missing", 0, 4));
        Assert.Equal((null, -1), await ChunkyFile.ReadChunk(path, -1, 4));
        Assert.Equal((null, -1), await ChunkyFile.ReadChunk(path, 0, 0));
        Assert.False(await ChunkyFile.WriteChunk(path + ".missing", new byte[] { 1 }, 0));
    }

    [Fact]
    public void ToUnitDividesAsFloatAndLeavesTheValueForDefault()
    {
        // 1500 in Kilo gives 1.5 for int, long and uint alike, so the division is done in floating
        // point; integer division would give 1.
        Assert.Equal(1.5f, 1500.ToUnit(ConversionExtensions.Unit.Kilo));
        Assert.Equal(1.5f, 1500L.ToUnit(ConversionExtensions.Unit.Kilo));
        Assert.Equal(1.5f, 1500u.ToUnit(ConversionExtensions.Unit.Kilo));
        Assert.Equal(1500f, 1500.ToUnit(ConversionExtensions.Unit.Default));
    }

    [Fact]
    public async Task WaitUntilTrueWaitsForTheConditionOrTheTimeout()
    {
        DateTime ready = DateTime.Now.AddMilliseconds(50);

        Assert.True(await AsyncUtils.WaitUntilTrue(() => DateTime.Now > ready));
        // The first call relies on the default timeout lasting beyond the 50 ms wait. The second
        // fails once its own 50 ms timeout passes.
        Assert.False(await AsyncUtils.WaitUntilTrue(() => false, TimeSpan.FromMilliseconds(50)));
    }
}
