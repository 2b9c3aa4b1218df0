/// <summary>
/// Averages frame rates over windows of restartTime seconds; call Update once per frame, and it
/// returns true whenever Counter holds a fresh average.
/// </summary>
public class FPS
{
    private float fps;
    private int frames;
    private float reStart;
    public float Counter;
    private float restartTime = 0.5f;

    public FPS( float _restartTime ){
        restartTime = _restartTime;
        reStart = _restartTime;
    }

    public bool Update(){
        reStart -= UnityEngine.Time.deltaTime;
        // A paused frame (no time passed) has no rate to add.
        if(UnityEngine.Time.deltaTime > 0f){
            // Scaled by timeScale, so a timeScale of 1 over 0.02 seconds adds 50.
            fps += UnityEngine.Time.timeScale/UnityEngine.Time.deltaTime;
            frames++;
        }
        if(reStart <= 0){
            Counter = fps/frames;
            reStart = restartTime;
            fps = 0;
            frames = 0;
            return true;
        }
        return false;
    }
}
