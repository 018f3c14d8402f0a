/*
 * A debug panel that starts a server or connects a client on port 1337, and shows the type of the
 * latest network event.
 */
using UnityEngine;

public class testConnections : MonoBehaviour {

    Peer connection;
    string state = string.Empty;

    void Start() {

    }

    void OnGUI() {
        GUILayout.Label(state);
        // With no connection there are two buttons; otherwise only Stop, so only one connection
        // exists at a time.
        if(connection == null) {
            if(GUILayout.Button("Create Server")) {
                connection = new Server(1337, onNetEvent);
            }

            if(GUILayout.Button("Connect to 127.0.0.1")) {
                // Connects to the local machine on the same port the server button listens on.
                connection = new Client("127.0.0.1", 1337, onNetEvent);
            }
        } else {
            if(GUILayout.Button("Stop")) {
                connection.stop();
                // The field is cleared after stopping, so the create and connect buttons come
                // back.
                connection = null;
            }
        }
    }

    void onNetEvent(NetworkEvent evt) {
        // Only the latest event type is kept; OnGUI shows it in the label above the buttons.
        state = evt.type.ToString();
    }

    void Update() {

    }

    void OnApplicationQuit() {
        // Stops any open connection when the application quits.
        if(connection != null) {
            connection.stop();
        }
    }
}
