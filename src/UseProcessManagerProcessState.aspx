<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html><body><form runat="server">
<wx:GroupBox id="gbProcessState" runat="server" Text="Milestone">
  <wx:EditBox id="ebProcessState" runat="server" Bind="ApplicationProcessState.Code" Required="true" />
  <wx:EditBox id="ebDescription" runat="server" Bind="ApplicationProcessState.Description" />
  <wx:EditBox id="ebDisplayOrder" runat="server" Bind="ApplicationProcessState.DisplayOrder" />
  <wx:CheckBox id="cbInitialProcessState" runat="server" Bind="ApplicationProcessState.IsInitialProcessState" />
  <wx:CheckBox id="cbCompletedProcessState" runat="server" Bind="ApplicationProcessState.IsCompletedProcessState" />
  <wx:EditBox id="ebApplicationStatus" runat="server" Bind="ApplicationProcessState.UseApplicationStatus.Code" Method="OnRuleStatusSearch" />
  <wx:EditBox id="ebNextStateFormula" runat="server" Bind="ApplicationProcessState.NextStateFormula.HandlerDisplayName" Method="OnNextStateFormulaPopup" />
  <wx:EditBox id="ebDefaultNextState" runat="server" Bind="ApplicationProcessState.DefaultNextState.Code" Method="OnProcessDefultMileStone" />
  <wx:EditBox id="ebEffectiveDate" runat="server" Bind="ApplicationProcessState.EffectiveDate" />
  <wx:EditBox id="ebExpireDate" runat="server" Bind="ApplicationProcessState.ExpireDate" />
</wx:GroupBox>
<wx:NavigationBar id="nbUseProcessManagerProcessState" runat="server">
  <wx:Button id="btnOK" runat="server" Text="OK" PredefinedType="Save" Method="OnProcessStateSave" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" PredefinedType="Cancel" Method="OnProcessStateCancel" />
</wx:NavigationBar>
</form></body></html>
