using System;
using System.Collections.Generic;
using Util;
using Util.Sounds;
using Util.UI.Text.TextController;
using Xunit;

public class LibraryTests : GameTest
{
    [Fact]
    public void CsvRowsAndColumnsKeepQuotedCommasQuotesAndLineBreaks()
    {
        // Rows split only on "\r\n" outside quotes, so the bare "\n" inside quotes stays in row 2.
        List<string> rows = CSVUtil.SplitRow("1,\"a,b\"\r\n2,\"line\nbreak\"\r\n3,\"say \"\"hi\"\"\"");
        Assert.Equal(3, rows.Count);
        Assert.Equal("2,\"line\nbreak\"", rows[1]);

        Assert.Equal(new[] { "1", "a,b" }, CSVUtil.SplitColumn(rows[0]));
        Assert.Equal(new[] { "2", "line\nbreak" }, CSVUtil.SplitColumn(rows[1]));
        // A doubled quote inside a quoted field becomes one quote.
        Assert.Equal(new[] { "3", "say \"hi\"" }, CSVUtil.SplitColumn(rows[2]));
        // With false, quotes are kept and every comma splits, even inside quotes.
        Assert.Equal(new[] { "1", "\"a", "b\"" }, CSVUtil.SplitColumn(rows[0], false));
    }

    private static TextController Controller(Action close, params string[] pages)
    {
        var rows = new List<TextRowData>();
        foreach (string page in pages) rows.Add(new TextRowData(page));
        return new TextController(new List<TextSentencesData> { new TextSentencesData(rows, close) }, 50);
    }

    [Fact]
    public void TextTypesOutThenNextCompletesAdvancesAndCloses()
    {
        int closed = 0;
        TextController text = Controller(() => closed++, "abc", "de");

        // A 60 s timer that has not elapsed shows only the first character.
        text.DisplayTextTimer = new Util.Timer(DateTime.Now, 60000f);
        Assert.Equal("a", text.DisplayText());
        // Each DisplayText call adds at most one character. A 50 ms timer started a second ago
        // still shows only "ab".
        text.DisplayTextTimer = new Util.Timer(DateTime.Now.AddSeconds(-1), 50f);
        Assert.Equal("ab", text.DisplayText());

        // On a half-typed page, the first Next completes it and stays on the same page.
        Assert.Equal("abc", text.OnClick_NextButton());
        Assert.Equal(0, text.DisplayData.Index);
        Assert.Equal("abc", text.DisplayText());

        // Next on a complete page moves on and restarts typing from the first letter.
        Assert.Equal("d", text.OnClick_NextButton());
        Assert.Equal(1, text.DisplayData.Index);

        // Back restarts typing on the previous page. On page 0 it stays there.
        Assert.Equal("a", text.OnClick_BackButton());
        Assert.Equal(0, text.DisplayData.Index);
        Assert.Equal("a", text.OnClick_BackButton());
        Assert.Equal(0, text.DisplayData.Index);

        // These three presses complete "abc", move to "de" and complete it. Only the press after
        // the last complete page closes.
        text.OnClick_NextButton();
        text.OnClick_NextButton();
        text.OnClick_NextButton();
        Assert.Equal(0, closed);
        Assert.Null(text.OnClick_NextButton());
        Assert.Equal(1, closed);
        Assert.False(text.IsDisplay);
    }

    [Fact]
    public void TextOfOneLetterOrNoneYetIsShownWithoutTyping()
    {
        // A one-letter page is complete at once, with no typing step.
        TextController one = Controller(null, "a");
        System.Threading.Thread.Sleep(100);
        Assert.Equal("a", one.DisplayText());

        // A controller built with no sentences is not displaying. Data added later is shown
        // without typing.
        var later = new TextController(new List<TextSentencesData>(), 50);
        Assert.False(later.IsDisplay);
        later.AddTextData(new TextSentencesData(new List<TextRowData> { new TextRowData("b") }, null));
        Assert.Equal("b", later.DisplayText());
    }

    [Fact]
    public void BgmFadesOutThenStopsAndCallsBack()
    {
        StartGame();
        Load("map");
        bool faded = false;
        SoundManager.Instance.FadeOutBGM(0.1f, () => faded = true);
        RunUntil(() => faded, 2f);
        Assert.False(SoundManager.Instance.IsPlayBgm);
        AssertNoException();
    }

    [Fact]
    public void TypingHidesAHalfWrittenColourTagAndKeepsLineBreaks()
    {
        TextController text = Controller(null, "ab<color=#ff0000>cd</color><br>e");

        // The count covers raw characters, markup included. "ab" is 2 and "<color=#ff0000>" is 15,
        // so a count of 10 stops mid-tag and the partial tag is hidden.
        text.DisplayCharacterCount = 10;
        Assert.Equal("ab", text.DisplayText());

        // 2 + 15 + "c" = 18. The open colour tag is closed by an appended "</color>".
        text.DisplayCharacterCount = 18;
        Assert.Equal("ab<color=#ff0000>c</color>", text.DisplayText());

        // 2 + 15 + 2 + 8 ("</color>") + 4 ("<br>") + 1 = 32. "<br>" turns into "\r\n".
        text.DisplayCharacterCount = 32;
        Assert.Equal("ab<color=#ff0000>cd</color>\r\ne", text.DisplayText());
    }

    [Fact]
    public void TimerElapsesPausesRestartsAndCountsMissedSteps()
    {
        var start = new DateTime(2026, 1, 1, 0, 0, 0);
        var timer = new Util.Timer(start, 1000f);

        Assert.False(timer.CheckElapd(start.AddMilliseconds(999)));
        // It elapses at exactly 1000 ms. LastTime moves by the step, not to the check time.
        Assert.True(timer.CheckElapd(start.AddMilliseconds(1000)));
        Assert.Equal(1, timer.Count);
        Assert.Equal(start.AddSeconds(1), timer.LastTime);

        // While paused, no step elapses and ResetCount reports none.
        timer.Pause(start.AddSeconds(1.5));
        Assert.False(timer.CheckElapd(start.AddSeconds(10)));
        Assert.Equal(0, timer.ResetCount(start.AddSeconds(10)));
        // The 10 s spent paused shifts LastTime from 1 s to 11 s.
        timer.Restart(start.AddSeconds(11.5));
        Assert.Equal(start.AddSeconds(11), timer.LastTime);

        // From 11 s to 14.2 s three whole steps were missed. LastTime lands on 14 s and the 0.2 s
        // carries over.
        Assert.Equal(3, timer.ResetCount(start.AddSeconds(14.2)));
        Assert.Equal(4, timer.Count);
        Assert.Equal(start.AddSeconds(14), timer.LastTime);
    }
}
