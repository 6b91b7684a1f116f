/*
 * Creates a bank debit transaction for one unit of the item whose id is in the shared data. It
 * builds the billing item from the matching entry in the StaticConfigure purchase list. The SDK
 * callbacks only set flags, a message key and an error action. The per-frame update clears the
 * flags, arouses StateCreateTransactionCompleted or StateCreateTransactionFailed, and shows a
 * message box for any failure other than a cancel. On success, the returned transaction id and a
 * JSON copy of the transaction are stored in the shared data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.FSM;
using UnityEngine;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class StateCreateTransaction : AbstractState
	{
		private enum ErrorAction
		{
			ReLogin,
			Nothing
		}

		private readonly Dictionary<StateCreateTransaction.ErrorAction, Action> _errorActions;
        private bool _completedFlag;
        private ErrorAction _errorActionType;
		private string _errorMessage;
		private bool _failedFlag;

		public override Action OnEnterAction
		{
			get
			{
				return delegate
				{
					this._completedFlag = false;
					this._failedFlag = false;
					Debug.Log(base.GetType() + ">>>>CurrentTransactionItemID:" + MobageClientDataBetweenStates.Instance.CurrentTransactionItemID);
                    // Find returns the first entry with a matching id, and the initializer below
                    // reads that entry's fields, so an entry with this id must exist in the
                    // configuration.
                    var itemConfigure = StaticConfigure.ins.itemsInPurcase.Find((ItemInPurcaseConfigure x) => x.id == MobageClientDataBetweenStates.Instance.CurrentTransactionItemID);
                    var values = new List<MobageBillingItem>
                    {
                        new MobageBillingItem
                        {
                            // Exactly one item is billed at quantity 1. Name, price, description
                            // and icon come from the configuration entry, and the id is formatted
                            // with the invariant culture so it does not change with the device
                            // locale.
                            quantity = 1,
                            item = new MobageItemData
                            {
                                id = MobageClientDataBetweenStates.Instance.CurrentTransactionItemID.ToString(CultureInfo.InvariantCulture),
                                name = itemConfigure.name,
                                price = itemConfigure.mCost,
                                description = itemConfigure.description,
                                imageUrl = itemConfigure.iconUrl
                            }
                        }
                    };
					MobageBankDebit.createTransaction(values, "hogehoge", new BankTranDlgCmpCallBackLib.OnSuccess(this.CallbackOfSuccess), new BankTranDlgCmpCallBackLib.OnError(this.CallbackOfFailed), new BankTranDlgCmpCallBackLib.OnCancel(this.CallbackOfCancel));
				};
			}
		}

		public override Action OnUpdateAction
		{
			get
			{
				return delegate
				{
					// Both flags are cleared before arousing, so a result is acted on in one
					// update only.
					if (this._completedFlag && !this._failedFlag)
					{
						this._completedFlag = false;
						this._failedFlag = false;
						base.Parent.Arouse(typeof(StateCreateTransactionCompleted));
					}
					else
					{
						if (this._completedFlag || !this._failedFlag)
						{
							return;
						}
						this._completedFlag = false;
						this._failedFlag = false;
						base.Parent.Arouse(typeof(StateCreateTransactionFailed));
						// A cancel stores an empty message, so it reaches the failed state without
						// showing a box.
						if (!string.IsNullOrEmpty(this._errorMessage))
						{
							Singleton<MenuMessageBox>.ins.Show(this._errorMessage, string.Empty, UIWidget.Pivot.Center, this._errorActions[this._errorActionType], 0, E_ModalLayer.System);
						}
					}
				};
			}
		}

		private StateCreateTransaction()
		{
            this._completedFlag = false;
			this._failedFlag = false;
			this._errorActions = new Dictionary<StateCreateTransaction.ErrorAction, Action>
			{
				{
					StateCreateTransaction.ErrorAction.ReLogin,
					new Action(GameMain.ReLogin)
				},
				{
					StateCreateTransaction.ErrorAction.Nothing,
					delegate
					{
					}
				}
			};
		}

		private void CallbackOfSuccess(MobageTransaction result)
		{
			this._completedFlag = true;
			this._failedFlag = false;
			// The id returned by the SDK replaces the stored one, and StateContinueTransaction
			// reads it on entry.
			MobageClientDataBetweenStates.Instance.CurrentTransactionID = result.id;
			MobageTransactionData mobageTransactionData = new MobageTransactionData();
			mobageTransactionData.SetFrom(result);
			string currentTransactionString = mobageTransactionData.ToJSonString<MobageTransactionData>();
			MobageClientDataBetweenStates.Instance.CurrentTransactionString = currentTransactionString;
		}

		private void CallbackOfCancel()
		{
			this._completedFlag = false;
			this._failedFlag = true;
			this._errorMessage = string.Empty;
		}

		private void CallbackOfFailed(MobageError error)
		{
			this._completedFlag = false;
			this._failedFlag = true;
			// Code 403 gives a token message whose button runs GameMain.ReLogin; 500 and every
			// other code give a message whose button does nothing, so 502, for example, uses the
			// _UnknownErrorCode key.
			switch (error.code)
			{
			case 403:
				this._errorMessage = base.GetType() + "_STORE_TokenInvalid";
				this._errorActionType = StateCreateTransaction.ErrorAction.ReLogin;
				break;
			case 500:
				this._errorMessage = base.GetType() + "_PAMTransactionError";
                this._errorActionType = ErrorAction.Nothing;
				break;
			default:
				this._errorMessage = base.GetType() + "_UnknownErrorCode";
				this._errorActionType = StateCreateTransaction.ErrorAction.Nothing;
				break;
			}
		}
	}
}
