/*
 * Builds the program's fixed display texts by joining strings fetched from ResourceStrings by
 * number, in a set order, with no separators added between the pieces. Some pieces are format
 * strings: AppendFormat fills their placeholders with another resource string, the trial day count
 * from TrialManager or the trial expiry text. The class holds no state, and each method builds a
 * fresh StringBuilder.
 */
using System.Text;

internal class MessageTemplates
{
    public const string SuccessText = "Success";
    public const string ThankYouPrefix = "Thank you for choosing ";

    /// <summary>
    /// The private constructor blocks instances, so every member is used through the class name.
    /// </summary>
    private MessageTemplates() { }


    /// <summary>
    /// The pieces are appended in order, and only the second is a format string, which is filled
    /// with resource string 31134.
    /// </summary>
    public static string BuildWelcomeText()
    {
        StringBuilder vSb = new StringBuilder();
        vSb.Append(ResourceStrings.GetString(31447));
        vSb.AppendFormat(ResourceStrings.GetString(31468), ResourceStrings.GetString(31134));
        vSb.Append(ResourceStrings.GetString(31159));
        vSb.Append(ResourceStrings.GetString(31156));
        vSb.Append(ResourceStrings.GetString(31212));
        vSb.Append(ResourceStrings.GetString(31055));

        return vSb.ToString();
    }

    /// <summary>
    /// Resource string 30726 is appended twice, before and after 30723, so the order of these calls
    /// shapes the output.
    /// </summary>
    public static string BuildFooterText()
    {
        StringBuilder vSb = new StringBuilder();
        vSb.Append(ResourceStrings.GetString(30961));
        vSb.Append(ResourceStrings.GetString(30726));
        vSb.Append(ResourceStrings.GetString(30723));
        vSb.Append(ResourceStrings.GetString(30726));
        vSb.Append(ResourceStrings.GetString(30796));
        vSb.Append(ResourceStrings.GetString(32688));

        return vSb.ToString();
    }

    /// <summary>
    /// The single result is format string 32766 with resource string 32635 put into its
    /// placeholder.
    /// </summary>
    public static string FormatTitle()
    {
        return string.Format(ResourceStrings.GetString(32766), ResourceStrings.GetString(32635));
    }

    public static string BuildNoticeText()
    {
        StringBuilder vSb = new StringBuilder();
        vSb.Append(ResourceStrings.GetString(32404));
        vSb.Append(ResourceStrings.GetString(32425));
        vSb.AppendFormat(ResourceStrings.GetString(32500), ResourceStrings.GetString(32134));

        return vSb.ToString();
    }

    /// <summary>
    /// TrialManager.TrialDays is formatted into the first piece, so this text follows that value.
    /// </summary>
    public static string BuildPurchaseText()
    {
        StringBuilder vSb = new StringBuilder();
        vSb.AppendFormat(ResourceStrings.GetString(32191), TrialManager.TrialDays);
        vSb.Append(ResourceStrings.GetString(32220));
        vSb.AppendFormat(ResourceStrings.GetString(32217), ResourceStrings.GetString(32000));

        return vSb.ToString();
    }

    /// <summary>
    /// The expiry text is fetched before anything is appended, so if that call throws, the empty
    /// catch returns an empty string. If a later append throws, only the text built so far is
    /// returned.
    /// </summary>
    public static string BuildStatusText()
    {
        StringBuilder vSb = new StringBuilder();
        try
        {
            string str = TrialManager.GetTrialExpiryText();

            vSb.AppendFormat(ResourceStrings.GetString(32087), TrialManager.TrialDays);
            vSb.Append(ResourceStrings.GetString(32098));
            vSb.Append(ResourceStrings.GetString(31888));
            vSb.AppendFormat(ResourceStrings.GetString(31901), str);
            vSb.AppendFormat(ResourceStrings.GetString(31932), ResourceStrings.GetString(31951));
        }
        catch
        {

        }

        return vSb.ToString();
    }

    /// <summary>
    /// Resource string 31766 is appended three times in this sequence, and only the fifth piece is
    /// a format string.
    /// </summary>
    public static string BuildSupportText()
    {
        StringBuilder vSb = new StringBuilder();
        vSb.Append(ResourceStrings.GetString(31766));
        vSb.Append(ResourceStrings.GetString(31763));
        vSb.Append(ResourceStrings.GetString(31766));
        vSb.Append(ResourceStrings.GetString(31809));
        vSb.AppendFormat(ResourceStrings.GetString(29628), ResourceStrings.GetString(29666));
        vSb.Append(ResourceStrings.GetString(29467));
        vSb.Append(ResourceStrings.GetString(29330));
        vSb.Append(ResourceStrings.GetString(29377));
        vSb.Append(ResourceStrings.GetString(31766));
        vSb.Append(ResourceStrings.GetString(29246));
        vSb.Append(ResourceStrings.GetString(29311));
        vSb.Append(ResourceStrings.GetString(29098));

        return vSb.ToString();
    }
}
