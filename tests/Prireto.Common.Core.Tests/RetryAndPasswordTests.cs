/*
 * Checks the retry helper, which calls a function again while it throws or meets a retry
 * condition, up to a maximum count. It also checks the password generator's length and character
 * set.
 */
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class RetryAndPasswordTests
{
    private static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(1);

    [Fact]
    public void RetryRunsUntilTheConditionClears()
    {
        var calls = 0;
        // The condition asks for another try while the value is below 3. Calls 1 and 2 are
        // retried, and the third returns 3.
        var result = RetryHelper.Retry(() => ++calls, 5, Interval, value => value < 3);

        Assert.Equal(3, result);
        Assert.Equal(3, calls);

        var failures = 0;
        // The first call throws IOException and is retried; the second returns ok.
        Assert.Equal("ok", RetryHelper.Retry(() => ++failures < 2 ? throw new IOException() : "ok", 3, Interval));
    }

    [Fact]
    public void RetryGivesUpAfterTheMaximum()
    {
        var calls = 0;
        // All three attempts throw, so the helper gives up with InvalidOperationException after
        // exactly three calls.
        Assert.Throws<InvalidOperationException>(() => RetryHelper.Retry<int>(() => { calls++; throw new IOException(); }, 3, Interval));
        Assert.Equal(3, calls);

        // A zero attempt count or a zero interval is rejected before any call is made.
        Assert.Throws<ArgumentOutOfRangeException>(() => RetryHelper.Retry(() => 1, 0, Interval));
        Assert.Throws<ArgumentOutOfRangeException>(() => RetryHelper.Retry(() => 1, 1, TimeSpan.Zero));
    }

    [Fact]
    public void PasswordsHaveTheLengthAndAlphabet()
    {
        var password = PasswordHelper.Generate(64);

        Assert.Equal(64, password.Length);
        Assert.All(password, c => Assert.Contains(c, "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789^!()*"));
        // A length of zero is rejected.
        Assert.Throws<ArgumentException>(() => PasswordHelper.Generate(0));
    }
}
