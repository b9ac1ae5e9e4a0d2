/*
 * Checks the host's text commands. "show" lists screen lines as paths with their values, "wait"
 * reports newly added lines marked "+", and "tap" and "load" reply with either an explanation of
 * why nothing happened or what changed.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class HostTests : SceneTest
{
    [Fact]
    public void StartShowsTheTopBarThenTheCollectCashPointerAndTheFirstTask()
    {
        Assert.Contains("Canvas/TopBar/CashIcon/Cash: 500", host.Run("show"));
        // Three seconds in, the collect-cash hint and the first task card appear together in the
        // change list.
        string changes = host.Run("wait 3");
        Assert.Contains("+ Canvas/CollectCashTut/Hint: Tap the cash over the Reception to collect it", changes);
        Assert.Contains("+ Canvas/TaskPopup_1/TaskList/Build the Clinic(Clone)/Name: Build the Clinic", changes);
    }

    [Fact]
    public void CommandsAnswerWithWhatTheyChanged()
    {
        // Unknown, hidden and ambiguous targets each get their own message, and an unknown command
        // prints the command list.
        Assert.Equal("Nothing called 'Nowhere' is here.", host.Run("tap Nowhere"));
        Assert.Equal("'Start' is hidden.", host.Run("tap Start"));
        Assert.StartsWith("Commands:", host.Run("dance"));
        host.Run("wait 3");
        string opened = host.Run("tap Build the Clinic");
        Assert.Contains("+ Canvas/TaskPopup_2/TaskButton/Start [button]", opened);
        Assert.Contains("'Close' could be Canvas/TaskPopup_1/Close, Canvas/TaskPopup_2/Close", host.Run("tap Close"));

        // Loading Surgery is refused and leaves an empty screen, while loading Hospital builds the
        // scene again from the start.
        Assert.Contains("belongs to the larger game", host.Run("load Surgery"));
        Assert.Empty(host.Screen());
        Assert.Contains("+ Canvas/TopBar/CashIcon/Cash: 500", host.Run("load Hospital"));
        Assert.Equal("Hospital", SceneManager.GetActiveScene().name);
    }
}
