using Xunit;

namespace RawWaveHost.Tests
{
    public class DecoderTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
