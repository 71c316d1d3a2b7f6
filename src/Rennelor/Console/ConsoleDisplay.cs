/*
 * Draws an in-game console with Unity's immediate-mode GUI: a scrolling log on the left, a column
 * of command-name suggestions on the right, and an input box with an Execute button beneath them.
 * The log callback hooked up in Awake can run on any thread and appends plain Log messages to a
 * locked list, which each OnGUI pass draws. Suggestions are ConsoleRegistry prefix matches for the
 * current input and are refreshed when the input is edited or a suggestion is clicked. Execute
 * splits the input on spaces, passes every token, the name included, to the matching command, and
 * then clears the input.
 */
using UnityEngine;
using System.Diagnostics;

using System.Collections.Generic;

namespace Rennelor.Console
{
    public class ConsoleDisplay : MonoBehaviour
    {
        /// <summary>
        /// Current input box text; OnGUI overwrites it from the text area every pass, and a
        /// suggestion click or Execute replaces it.
        /// </summary>
        private string _inputText = string.Empty;

        private List<string> _autoCompleteSuggestions;
        /// <summary>
        /// Graphical cursor position of the focused text editor, recorded on the last pass where
        /// the text area changed the text, so the cursor can be put back when focus is forced back
        /// to the input box.
        /// </summary>
        private Vector2 _prevCursorPos = Vector2.zero;

        private List<string> _logText;
        private Vector2 _scrollPosLogDisplay = Vector2.zero;
        private Vector2 _scrollPosSuggestions = Vector2.zero;
        /// <summary>
        /// A 2x2 semi-transparent grey texture built once in Awake and set as the scroll-view
        /// background on every OnGUI pass.
        /// </summary>
        private Texture2D _scrollViewBackgroundTexture;

        [Conditional ( "CONSOLE_DISPLAY" )]
        private void Awake ( )
        {
            _inputText = string.Empty;
            
            _prevCursorPos = Vector2.zero;
            _scrollPosLogDisplay = Vector2.zero;

            // Both lists are created before the log callback is attached, because messages can
            // arrive as soon as it is registered and LogCallback locks on _logText.
            _logText = new List<string>(64);
            _autoCompleteSuggestions = new List<string>(64);

            // Callback for debug logging
            Application.logMessageReceivedThreaded += LogCallback;

            _scrollViewBackgroundTexture = new Texture2D ( 2, 2 );
            _scrollViewBackgroundTexture.SetPixels ( 0, 0, 2, 2, new [] { new Color ( 0.5f, 0.5f, 0.5f, 0.5f ), new Color ( 0.5f, 0.5f, 0.5f, 0.5f ), new Color ( 0.5f, 0.5f, 0.5f, 0.5f ), new Color ( 0.5f, 0.5f, 0.5f, 0.5f ) } );
        }

        [Conditional ( "CONSOLE_DISPLAY" )]
        private void Start ( )
        {
            // Autocomplete suggestions using empty "" string, which returns everything.
            ConsoleRegistry.Instance.FindMatchingKeys ( _inputText, _autoCompleteSuggestions );
        }

        /// <summary>
        /// Only LogType.Log entries are kept. Warnings, errors, asserts and exceptions are ignored,
        /// and nothing in this class removes entries once they are added.
        /// </summary>
        private void LogCallback ( string condition, string stackTrace, LogType type )
        {
            // Logs may come from any thread, so the list is locked while it changes or is drawn.
            if ( type == LogType.Log )
            {
                lock ( _logText )
                {
                    _logText.Add ( condition );
                }
            }
        }

        [Conditional ( "CONSOLE_DISPLAY" )]
        public void OnGUI ( )
        {
            if ( ConsoleRegistry.Instance != null )
            {
                GUIStyle textAreaButtonStyle = new GUIStyle ( GUI.skin.textArea );
                // The font scales with screen height from a base of 50 at 768 pixels: a
                // 1080-pixel-tall screen gives 1080 / 768 * 50 = 70.3, which is truncated to 70.
                textAreaButtonStyle.fontSize = (int) ( ( Screen.height / 768.0f ) * 50 );

                // Calculate size of the text boxes
                float outputAreaHeight = 7 * ( Screen.height / 10 );
                // Screen.width / 10 is integer division. On a 1920x1080 screen it gives 192-pixel
                // columns, a 1152-pixel-wide log area, a 24-pixel margin and a log area 756 pixels
                // tall.
                float eachColWidth = ( Screen.width / 10 );
                float leftCols = 6.0f;
                float outputAreaWidth = eachColWidth * leftCols;

                // Set skin BG color
                GUISkin scrollViewSkin = GUI.skin;
                // GUI.skin is the active skin object itself, so this background applies to every
                // scroll view drawn with that skin, not just these two.
                scrollViewSkin.scrollView.normal.background = _scrollViewBackgroundTexture;

                // Set BG color
                GUI.backgroundColor = Color.black;
                GUI.color = Color.green;

                GUI.SetNextControlName ( "LogOutput" );

                // The count is read before the lock is taken, so lines appended after this point
                // are drawn on a later OnGUI pass.
                int numLogLines = _logText.Count;

                float margin = ( eachColWidth * 0.125f );

                // Debug logging area
                GUILayout.BeginArea ( new Rect ( margin, margin, outputAreaWidth - ( margin * 2 ), outputAreaHeight - ( margin * 2 ) ) );
                _scrollPosLogDisplay = GUILayout.BeginScrollView ( _scrollPosLogDisplay );
                GUILayout.BeginVertical ( );
                lock ( _logText )
                {
                    for ( int i = 0; i < numLogLines; i++ )
                    {
                        GUILayout.Label ( _logText[i] );
                    }
                }
                GUILayout.EndVertical ( );
                GUILayout.EndScrollView ( );
                GUILayout.EndArea ( );

                GUI.SetNextControlName ( "AutocompleteSuggestions" );

                bool autoCompleteButtonPressed = false;

                // Debug autocomplete suggestions
                GUILayout.BeginArea ( new Rect ( outputAreaWidth, margin, Screen.width - outputAreaWidth - margin, outputAreaHeight - ( margin * 2 ) ) );
                _scrollPosSuggestions = GUILayout.BeginScrollView ( _scrollPosSuggestions );
                GUILayout.BeginVertical ( );
                {
                    // Each suggestion is a button. Clicking one copies the whole key into the
                    // input, and the flag triggers a fresh prefix search against it.
                    for ( int i = 0; i < _autoCompleteSuggestions.Count; i++ )
                    {
                        if ( GUILayout.Button ( _autoCompleteSuggestions[i], textAreaButtonStyle ) )
                        {
                            _inputText = _autoCompleteSuggestions[i];
                            autoCompleteButtonPressed = true;
                        }
                    }
                }
                GUILayout.EndVertical ( );
                GUILayout.EndScrollView ( );
                GUILayout.EndArea ( );

                // User input text box
                GUI.SetNextControlName ( "UserTextInput" );

                int textAreaWidth = Screen.width / 4;

                // prevText is captured after the suggestion buttons, so textValueChanged is true
                // only when the text area itself changed the text on this pass. A suggestion click
                // is signalled separately by autoCompleteButtonPressed.
                string prevText = _inputText;

                _inputText = GUI.TextArea ( new Rect ( margin, ( 7 * ( Screen.height / 10 ) ), ( ( textAreaWidth * 3 ) - ( margin * 2 ) ), ( 2 * ( Screen.height / 10 ) ) ), _inputText, textAreaButtonStyle );

                // Clicking a suggestion can also change the text. In that case the typed text
                // and the suggestion take the same path here.
                bool textValueChanged = prevText != _inputText;

                // Calculate AutoComplete suggestions
                if ( autoCompleteButtonPressed || textValueChanged )
                {
                    ConsoleRegistry.Instance.FindMatchingKeys ( _inputText, _autoCompleteSuggestions );

                    if ( textValueChanged )
                    {
                        // Reads the editor state of the control that holds keyboard focus,
                        // normally the text area, so its cursor can be restored after focus moves.
                        var textEditor = ( TextEditor ) GUIUtility.GetStateObject ( typeof ( TextEditor ), GUIUtility.keyboardControl );
                        _prevCursorPos = textEditor.graphicalCursorPos;
                    }
                }

                // Execute the command
                GUI.SetNextControlName ( "UserButtonInput" );
                if ( GUI.Button ( new Rect ( textAreaWidth * 3, ( 7 * ( Screen.height / 10 ) ), ( textAreaWidth * 1 ) - margin, ( 2 * ( Screen.height / 10 ) ) ), "Execute" ) )
                {
                    // For example, "spawn enemy 3" gives tokens "spawn", "enemy" and "3".
                    // Consecutive spaces produce empty tokens. The Trie lowercases the lookup
                    // name, so "Spawn" finds a command registered as "spawn".
                    string[] tokens = _inputText.Split ( ' ' );
                    ConsoleCommand command = ConsoleRegistry.Instance.FindCommand ( tokens[0] );

                    if ( command == null )
                    {
                        UnityEngine.Debug.Log ( "CONSOLE - unknown command '" + _inputText + "'" );
                    }
                    else 
                    {
                        command.Invoke ( tokens );
                    }
                    // Clear the input field
                    _inputText = string.Empty;
                }

                // Select the text box input
                if ( GUI.GetNameOfFocusedControl ( ) != "UserTextInput" )
                {
                    // Focus is forced back to the input box on every pass where another control
                    // holds it, such as after a button click. The saved cursor is reapplied only
                    // when the text area changed the text on this same pass.
                    GUI.FocusControl ( "UserTextInput" );

                    var textEditor = ( TextEditor ) GUIUtility.GetStateObject ( typeof ( TextEditor ), GUIUtility.keyboardControl );
                    if ( textValueChanged )
                    {
                        textEditor.MoveCursorToPosition ( _prevCursorPos );
                    }
                }
            }
        }
    }
}
