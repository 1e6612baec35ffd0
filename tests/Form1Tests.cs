/*
 * Drives Form1 by clicking its buttons and checking, in order, the texts of the message boxes each
 * click opens. A polling timer reads each box's private text field and closes it, so the blocking
 * click can return.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

public class Form1Tests
{
    // Clicks the button and answers each message box it opens, returning their texts in order.
    static List<string> Click(Form1 form, string button)
    {
        var texts = new List<string>();
        // Each box runs its own modal loop, which handles these ticks, so polling continues while
        // PerformClick blocks.
        var timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form box in Application.OpenForms)
            {
                if (box != form)
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                    // Only one box is handled per tick; a box opened after it is caught on a later
                    // tick.
                    break;
                }
            }
        };
        timer.Start();
        ((Button)form.Controls[button]).PerformClick();
        timer.Stop();
        return texts;
    }

    [Fact]
    public void StartCreatesDemoThenReportsItOpen()
    {
        using (var form = new Form1())
        {
            form.Show();
            // The first click opens two boxes one after the other, so both texts are expected.
            Assert.Equal(new[] { "Es ist noch kein Projekt geöffnet", "Demo wurde neu erzeugt" }, Click(form, "Button1"));
            Assert.Equal(new[] { "Demo ist aktuell geöffnet" }, Click(form, "Button1"));
        }
    }

    [Fact]
    public void StopReportsNoRunningE3()
    {
        using (var form = new Form1())
        {
            form.Show();
            Assert.Equal(new[] { "Es ist kein E³ aktiv" }, Click(form, "Button2"));
        }
    }
}
