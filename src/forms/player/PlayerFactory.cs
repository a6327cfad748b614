/*
 * Builds a media player either embedded in a host control or as its own form, choosing the backend
 * from the player type. DirectShow and DSLib get their own classes, while Flash, WMP and any other
 * type get the WMP player. If constructing the chosen player throws, the exception is logged and
 * the DirectShowLib variant of the same mode is built instead.
 */
using System;
using System.Windows.Forms;
using DORDANOR.forms.speech;

namespace DORDANOR.forms.player {
    public static class PlayerFactory {
        public static IPlayer create(Player.MODE mode, PLAYER_TYPE type, ISpeechHost host) {
            // Any mode other than CONTROL gets a form-based player.
            switch (mode) {
                case Player.MODE.CONTROL:
                    return createCtrl(type, host);
                case Player.MODE.FORM:
                    return createForm(type, host);
                default:
                    return createForm(type, host);
            }
        }

        private static IPlayer createForm(PLAYER_TYPE type, ISpeechHost host) {
            IPlayer player;
            try {
                switch (type) {
                    case PLAYER_TYPE.DirectShow:
                        player = new PlayerFormDirectShow(host);
                        break;
                    case PLAYER_TYPE.DSLib:
                        player = new PlayerFormDirectShowLib(host);
                        break;
                    case PLAYER_TYPE.Flash:
                    case PLAYER_TYPE.WMP:
                    default:
                        player = new PlayerFormWMP(host);
                        break;
                }
            } catch (Exception ex) {
                data.Txt.logException(ex);
                player = new PlayerFormDirectShowLib(host);
            }
            return player;
        }
        private static IPlayer createCtrl(PLAYER_TYPE type, ISpeechHost host) {
            Control owner;
            IPlayer player;
            try {
                // Without a host, the control player is created with no owner.
                owner = (host != null) ? host.OwnerCtrl : null;
                switch (type) {
                    case PLAYER_TYPE.DirectShow:
                        player = new PlayerCtrlDirectShow(owner, host);
                        break;
                    case PLAYER_TYPE.DSLib:
                        player = new PlayerCtrlDirectShowLib(owner, host);
                        break;
                    case PLAYER_TYPE.Flash:
                    case PLAYER_TYPE.WMP:
                    default:
                        player = new PlayerCtrlWMP(owner, host);
                        break;
                }
            } catch (Exception ex) {
                data.Txt.logException(ex);
                player = new PlayerCtrlDirectShowLib(host.OwnerCtrl, host);
            }
            return player;
        }
    }
}
