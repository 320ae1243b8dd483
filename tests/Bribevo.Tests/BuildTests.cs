using System;
using Bribevo.Iteration;
using Bribevo.Messages;
using Xunit;

namespace Bribevo.Tests
{
    public class BuildTests
    {
        [Fact]
        public void PreconditionThrowsItsException()
        {
            Assert.Throws<ArgumentNullException>(() => Iterable.AsIterable((string)null));
            Assert.NotNull(Iterable.AsIterable("ab"));
        }

        [Fact]
        public void ResourceStringResolves()
        {
            var e = Assert.Throws<InvalidOperationException>(() => Gate.NotNull<object>(null));
            Assert.Equal("引数がnullです。 オブジェクトを確認してください。", e.Message);
            Assert.Equal(Error.E_NULL, e.Message);
        }
    }
}
