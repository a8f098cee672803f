<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gCheckTypeCond" runat="server" Bind="ProcessStateStatusCheck.ProcessStateConditionStatusChecks" DataKey="ProcessStateConditionStatusCheckKey" DeleteMethod="OnCheckTypeGridDelete">
  <wx:GridColumn id="gcConditionTypeKey" runat="server" Text="Condition Type Key" Bind="ConditionType.ConditionTypeKey" Visible="false" />
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ProcessStateConditionStatusCheckKey" Visible="false" />
  <wx:GridColumn id="gcConditionType" runat="server" Text="Condition Type" Bind="ConditionType.Code" Method="OnUseProcessStateCheckTypesPopup" />
  <wx:GridColumn id="gcConditionDescription" runat="server" Text="Description" Bind="ConditionType.Description" />
</wx:Grid>
