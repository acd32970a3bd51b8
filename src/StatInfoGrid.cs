/*
 * Fills a grid of unit stat rows for either an attacker or a defender view, then asks the grid to
 * re-lay itself out. SetSmartStat shows a row only when its stat matters for the chosen role and
 * its value reaches a threshold; otherwise it deactivates that row's object. Reset blanks every
 * label's text but leaves each row's active state as it was, so a later SetSmartStat call decides
 * visibility again.
 */
using UnityEngine;

public class StatInfoGrid : MonoBehaviour
{
    /// <summary>
    /// Each label is paired by prefix with the row object below; SetSmartStat toggles the object
    /// and writes the value into the label.
    /// </summary>
    public CustomLabel m_hpLabel;
    public CustomLabel m_mpLabel;
    public CustomLabel m_paLabel;
    public CustomLabel m_maLabel;
    public CustomLabel m_pdLabel;
    public CustomLabel m_mdLabel;
    public CustomLabel m_crLabel;
    public CustomLabel m_cdLabel;
    public CustomLabel m_adLabel;
    public CustomLabel m_rdLabel;
    public CustomLabel m_blLabel;
    public CustomLabel m_evLabel;
    public CustomLabel m_mvLabel;
    public CustomLabel m_tsLabel;
    public GameObject m_hpObject;
    public GameObject m_mpObject;
    public GameObject m_paObject;
    public GameObject m_maObject;
    public GameObject m_pdObject;
    public GameObject m_mdObject;
    public GameObject m_crObject;
    public GameObject m_cdObject;
    public GameObject m_adObject;
    public GameObject m_rdObject;
    public GameObject m_blObject;
    public GameObject m_evObject;
    public GameObject m_mvObject;
    public GameObject m_tsObject;
    public UIGrid m_statGrid;

    /// <summary>
    /// When attacker is true, the defensive rows are hidden and the critical rows are evaluated;
    /// when false, the reverse. The PA, MA and AD rows are handled the same way for both roles.
    /// </summary>
    public void SetSmartStat(UnitStatus unitStatus, bool attacker)
    {
        m_hpObject.SetActive(false);
        m_mpObject.SetActive(false);

        // The PA row object is never toggled here, so its visibility stays whatever it was before
        // this call.
        m_paLabel.SetTextArgument("{0}", Util.Lower(unitStatus.GetStatusValue(StatusIndex.PhysicalAttack)));

        var maVal = unitStatus.GetStatusValue(StatusIndex.MagicalAttack);
        // Magic attack uses a threshold of 10 instead of 1: 9.5 hides the row, while 10 shows it
        // with the value passed through Util.Lower.
        if (maVal < 10f)
        {
            m_maObject.SetActive(false);
        }
        else
        {
            m_maObject.SetActive(true);
            m_maLabel.SetTextArgument("{0}", Util.Lower(maVal));
        }

        var adVal = unitStatus.GetStatusValue(StatusIndex.AddDamage);
        if (adVal < 1f)
        {
            m_adObject.SetActive(false);
        }
        else
        {
            m_adObject.SetActive(true);
            // The F2 format shows two decimals, so 1.5 is displayed as "1.50".
            m_adLabel.SetTextArgument("{0:F2}", adVal);
        }

        // 방어자
        if (attacker)
        {
            // In the attacker view, the defensive rows are hidden without reading their values.
            m_pdObject.SetActive(false);
            m_mdObject.SetActive(false);
            m_rdObject.SetActive(false);
            m_blObject.SetActive(false);
            m_evObject.SetActive(false);
        }
        else
        {
            // Each defensive stat is shown only at 1 or above: 0.99 hides the row, and 1 shows
            // "1.00".
            var pdVal = unitStatus.GetStatusValue(StatusIndex.PhysicalDefence);
            if (pdVal < 1f)
            {
                m_pdObject.SetActive(false);
            }
            else
            {
                m_pdObject.SetActive(true);
                m_pdLabel.SetTextArgument("{0:F2}", pdVal);
            }

            var mdVal = unitStatus.GetStatusValue(StatusIndex.MagicalDefence);
            if (mdVal < 1f)
            {
                m_mdObject.SetActive(false);
            }
            else
            {
                m_mdObject.SetActive(true);
                m_mdLabel.SetTextArgument("{0:F2}", mdVal);
            }

            var rdVal = unitStatus.GetStatusValue(StatusIndex.ReduceDamage);
            if (rdVal < 1f)
            {
                m_rdObject.SetActive(false);
            }
            else
            {
                m_rdObject.SetActive(true);
                m_rdLabel.SetTextArgument("{0:F2}", rdVal);
            }

            var blVal = unitStatus.GetStatusValue(StatusIndex.Block);
            if (blVal < 1f)
            {
                m_blObject.SetActive(false);
            }
            else
            {
                m_blObject.SetActive(true);
                m_blLabel.SetTextArgument("{0:F2}", blVal);
            }

            var evVal = unitStatus.GetStatusValue(StatusIndex.Evade);
            if (evVal < 1f)
            {
                m_evObject.SetActive(false);
            }
            else
            {
                m_evObject.SetActive(true);
                m_evLabel.SetTextArgument("{0:F2}", evVal);
            }
        }

        // 공격자만
        if (attacker == false)
        {
            // In the defender view, the critical rows are hidden without reading their values.
            m_crObject.SetActive(false);
            m_cdObject.SetActive(false);
        }
        else
        {
            var crVal = unitStatus.GetStatusValue(StatusIndex.Critical);
            if (crVal < 1f)
            {
                m_crObject.SetActive(false);
            }
            else
            {
                m_crObject.SetActive(true);
                m_crLabel.SetTextArgument("{0:F2}", crVal);
            }

            var cdVal = unitStatus.GetStatusValue(StatusIndex.CriticalDamage);
            // Critical damage needs at least 126 to show: 125.9 hides the row, and 126 is
            // displayed as "126.00".
            if (cdVal < 126f)
            {
                m_cdObject.SetActive(false);
            }
            else
            {
                m_cdObject.SetActive(true);
                m_cdLabel.SetTextArgument("{0:F2}", cdVal);
            }
        }

        // The MV and TS rows are hidden in both views, so their labels are never written here.
        m_mvObject.SetActive(false);
        m_tsObject.SetActive(false);

        // Rows were switched on or off above, so the grid is flagged to lay out the visible rows
        // again.
        m_statGrid.repositionNow = true;
    }

    public void Reset()
    {
        m_hpLabel.SetText(string.Empty);
        m_mpLabel.SetText(string.Empty);
        m_paLabel.SetText(string.Empty);
        m_maLabel.SetText(string.Empty);
        m_pdLabel.SetText(string.Empty);
        m_mdLabel.SetText(string.Empty);
        m_crLabel.SetText(string.Empty);
        m_cdLabel.SetText(string.Empty);
        m_adLabel.SetText(string.Empty);
        m_rdLabel.SetText(string.Empty);
        m_blLabel.SetText(string.Empty);
        m_evLabel.SetText(string.Empty);
        m_mvLabel.SetText(string.Empty);
        m_tsLabel.SetText(string.Empty);
    }
}
