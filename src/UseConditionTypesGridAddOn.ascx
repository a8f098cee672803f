<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridConditionTypes" runat="server" Bind="ConditionType" DataKey="ConditionTypeKey" AddMethod="OnCreateConditionType" UpdateMethod="OnEditConditionType" DeleteMethod="OnDeleteConditionType">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ConditionTypeKey" Visible="false" />
  <wx:GridColumn id="gcType" runat="server" Text="Condition Type" Bind="Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="Description" />
  <wx:GridColumn id="gcProcessState" runat="server" Text="Add-on Milestone" Bind="AddOnProcessState.Code" Method="ProcessStatePopup" />
  <wx:GridColumn id="gcProcessStateKey" runat="server" Text="Milestone Key" Bind="AddOnProcessState.ProcessStateKey" Visible="false" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Add-on Condition" Bind="AddOnConditionFormula.HandlerDisplayName" Method="OnConditionFormulaRule" />
  <wx:GridColumn id="gcConditionKey" runat="server" Text="Condition Key" Bind="AddOnConditionFormula.HandlerKey" Visible="false" />
</wx:Grid>
