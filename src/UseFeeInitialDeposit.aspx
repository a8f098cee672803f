<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseFeeInitialDeposit" %>
<html><body><form runat="server">
<wx:EditBox id="ebFeeCode" runat="server" Bind="FeeType.FeeLibraryType.FeeCode" Required="true" Method="OnFeeLibraryPopup" />
<wx:EditBox id="ebFeeDescription" runat="server" Bind="FeeType.FeeLibraryType.FeeDescription" Method="OnFeeLibraryPopup" />
<wx:EditBox id="ebProcessState" runat="server" Bind="FeeType.AddOnProcessState.Code" Method="ProcessStatePopup" />
<wx:EditBox id="ebConditionFormula" runat="server" Bind="FeeType.AddOnConditionFormula.HandlerDisplayName" Method="OnFeeConditionFormulaPopup" />
<wx:EditBox id="ebFeeGroup" runat="server" Bind="FeeType.FeeGroup" Method="OnFeeGroupPopup" />
<wx:EditBox id="edAdditionalMilestone" runat="server" Bind="FeeType.AdditionalDepositMilestone.Code" Method="OnProcessStateInitialFeePopup" />
<wx:EditBox id="ebPayFeeMilestone" runat="server" Bind="FeeType.PayFeeMilestone.Code" Method="OnProcessStateInitialFeePopup" />
<wx:DropDownBox id="ddbFeeValue" runat="server" Method="OnFeeValueSelect">
  <wx:DropDownItem runat="server" Text="Value" Value="ValDecimalValue" />
  <wx:DropDownItem runat="server" Text="Formula" Value="ValCalculationID" />
</wx:DropDownBox>
<wx:UserControlContainer id="uccValueSwap" runat="server" />
<wx:DropDownBox id="ddbFeeQty" runat="server" Method="OnFeeQtySelect">
  <wx:DropDownItem runat="server" Text="Value" Value="QtyDecimalValue" />
  <wx:DropDownItem runat="server" Text="Formula" Value="QtyCalculationID" />
</wx:DropDownBox>
<wx:UserControlContainer id="uccQtySwap" runat="server" />
<wx:DropDownBox id="ddMinBalance" runat="server" Method="OnFeeMinBalanceSelect">
  <wx:DropDownItem runat="server" Text="Value" Value="QtyDecimalValue" />
  <wx:DropDownItem runat="server" Text="Formula" Value="QtyCalculationID" />
</wx:DropDownBox>
<wx:UserControlContainer id="uccMinBal" runat="server" />
<wx:CheckBox id="cbDelinquencyExempt" runat="server" Visible="false" />
<wx:NavigationBar id="nbFeeSetup" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" PredefinedType="Save" Method="OnSaveFeeType" />
</wx:NavigationBar>
</form></body></html>
