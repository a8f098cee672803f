<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid id="gridReviewTypes" runat="server" Bind="ReviewType" DataKey="ReviewTypeKey" AddMethod="OnCreateReviewType" UpdateMethod="OnEditReviewType" DeleteMethod="OnDeleteReviewType">
  <wx:GridColumn id="gcKey" runat="server" Text="Key" Bind="ReviewTypeKey" Visible="false" />
  <wx:GridColumn id="gcType" runat="server" Text="Review Type" Bind="Code" />
  <wx:GridColumn id="gcDescription" runat="server" Text="Description" Bind="Description" />
  <wx:GridColumn id="gcProcessState" runat="server" Text="Add-on Milestone" Bind="AddOnProcessState.Code" Method="ProcessStatePopup" />
  <wx:GridColumn id="gcProcessStateKey" runat="server" Text="Milestone Key" Bind="AddOnProcessState.ProcessStateKey" Visible="false" />
  <wx:GridColumn id="gcCondition" runat="server" Text="Add-on Condition" Bind="AddOnConditionFormula.HandlerDisplayName" Method="OnReviewConditionRule" />
  <wx:GridColumn id="gcConditionKey" runat="server" Text="Condition Key" Bind="AddOnConditionFormula.HandlerKey" Visible="false" />
  <wx:GridColumn id="gcAssignGroupFormula" runat="server" Text="Assignment Group" Bind="AssignmentGroupFormula.HandlerDisplayName" Method="OnAssignmentGroupFormulaPopup" />
  <wx:GridColumn id="gcAssignGroupFormulaKey" runat="server" Text="Assignment Group Key" Bind="AssignmentGroupFormula.HandlerKey" Visible="false" />
</wx:Grid>
